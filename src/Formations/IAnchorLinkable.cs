using UnityEngine;

namespace meldefen.Formations
{
    /// <summary>
    /// Object able to connect to <see cref="Anchor"/>.
    /// </summary>
    public interface IAnchorLinkable
    {
        // Link to given anchor.
        void LinkTo(Anchor anchor);
        /// <summary>
        /// Allowed distance from the anchor before the link pulls.
        /// </summary>
        float slack { get; }
        Vector3 position { get; }
    }
}
