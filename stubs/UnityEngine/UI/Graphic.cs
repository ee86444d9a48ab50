// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic: keep colour, material and raycast
// settings; draw nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract partial class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual bool raycastTarget { get; set; } = true;
        public virtual Material material { get; set; }
        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>
        /// Empty in this stub; in Unity it queues the graphic's layout, mesh and material for
        /// rebuild.
        /// </summary>
        public virtual void SetAllDirty() { }
    }

    public abstract partial class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }
}
