// Stand-in for UnityEngine.UI.CanvasScaler: keeps its settings, scales nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class CanvasScaler : UIBehaviour
    {
        public float matchWidthOrHeight { get; set; }
    }
}
