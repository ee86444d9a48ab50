using UnityEngine;

namespace meldefen.Regiments.Units.Rigging
{
    /// <summary>
    /// Allows to preassign the same anchoring type to multiple objects without manual assignment in inspector.
    /// </summary>
    public class ModelPartRef : MonoBehaviour
    {
        /// <summary>
        /// Ignored when ignoreQuery is set.
        /// </summary>
        public ModelPartQuery attachQuery;
        public bool ignoreQuery;
    }
}
