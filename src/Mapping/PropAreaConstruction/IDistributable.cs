using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
    /// <summary>
    /// Prop specification used for distribution.
    /// </summary>
    public interface IDistributable
    {
        /// <summary>
        /// Visual size used for propsampler distribution.
        /// </summary>
        Vector3 distribSize { get; }
    }
}
