// Stand-in for the inspector attribute [Layer]: shows an int field as a layer picker in the editor.
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public partial class LayerAttribute : PropertyAttribute
{
}
