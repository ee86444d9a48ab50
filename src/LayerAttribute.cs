using UnityEngine;

/// <summary>
/// Marks an int field as holding a layer index, so the inspector shows it as a layer choice.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field)]
public class LayerAttribute : PropertyAttribute
{
}
