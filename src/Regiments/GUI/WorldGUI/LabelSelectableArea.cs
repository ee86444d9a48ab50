using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI
{
    /// <summary>
    /// Used to restrict world UI label selectable area.
    /// As they are just conventional UI elements, their root canvas has to be in the world space.
    /// </summary>
    public class LabelSelectableArea : WorldUIModuleBase
    {
        /// <summary>
        /// The canvas is needed to turn the rect's corners into screen coordinates.
        /// </summary>
        private Canvas parentCanvas;
        private Vector3[] corners;

        protected override void Awake()
        {
            base.Awake();
            parentCanvas = GetComponentInParent<Canvas>();
            if (parentCanvas == null)
                throw new UnityException("LabelSelectableArea Exception: Can't find parent canvas");
            corners = new Vector3[4];
        }

        public Rect GetScreenSpaceRect()
        {
            // The corners buffer is reused between calls, so the result is not allocated each
            // time.
            return rectTransform.GetScreenSpaceRectNonAlloc(ref corners, parentCanvas);
        }

        public Vector3[] GetScreenSpaceCorners()
        {
            // The returned array is the shared buffer and is overwritten by the next call.
            return rectTransform.GetScreenSpaceCornersNonAlloc(ref corners, parentCanvas);
        }


    }
}
