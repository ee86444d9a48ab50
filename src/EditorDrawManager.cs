using System;
using UnityEngine;
using UnityEngine.Rendering;

namespace meldefen.Regiments.InstancedDrawers
{
    [ExecuteInEditMode]
    public class EditorDrawManager : MonoBehaviour { }
}
