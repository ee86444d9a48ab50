/*
 * Image variant of the highlight: swaps the image colour between highlightColor and the idle
 * colour.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI
{
    public class ImageHighlight : HighlightBase, IPointerEnterHandler, IPointerExitHandler
    {
        // Fields
        public Image img;

        // Event Methods
        private void OnValidate()
        {
            // Fills img from this object in the editor, outside play mode only.
            if (!Application.isEditor || Application.isPlaying) return;
            {
                if (img == null)
                    img = GetComponent<Image>();
            }
        }

        private void Awake()
        {
            // Awake runs before the base OnEnable, so bkpColor holds the authored image colour
            // before the first reset to idle.
            if (img == null)
                img = GetComponent<Image>();
            bkpColor = img.color;
            img.color = idleColor;
        }

        // Internal Methods
        protected override void PointerEnteredHandler(PointerEventData eventData)
        {
            img.color = highlightColor;
        }

        protected override void PointerExitedHandler(PointerEventData eventData)
        {
            img.color = idleColor;
        }
    }
}
