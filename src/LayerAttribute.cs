using UnityEngine;

namespace meldefen
{
    /// <summary>
    /// Marks an int field as holding a layer index, so the inspector offers the layer names.
    /// </summary>
    public class LayerAttribute : PropertyAttribute
    {
    }
}
