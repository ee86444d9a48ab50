using UnityEngine;

namespace meldefen.Regiments.InstancedDrawers
{
    [ExecuteInEditMode]
    public class EditorDraw : MonoBehaviour { }
}
