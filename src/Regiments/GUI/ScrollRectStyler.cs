/*
 * Applies its ScrollRectStyle to the ScrollRect on the same object whenever the base class asks
 * for styling. When no style is set, it only logs a warning.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI
{
    public class ScrollRectStyler : UIStylerBase, IStyler
    {
        // Fields
        public ScrollRectStyle style;
        
        // Methods
        public override void ApplyStyle()
        {
            if (style == null)
            {
                Debug.LogWarning("Active Styler with no style assigned");
                return;
            }

            // Expects a ScrollRect on this object; ApplyTo skips any scrollbar that is not
            // assigned.
            ScrollRect scrollRect = GetComponent<ScrollRect>();
            style.ApplyTo(scrollRect);
        }

        private void ApplyDefaultControlValues()
        {
            ScrollRect scrollRect = GetComponent<ScrollRect>();
            scrollRect.movementType = ScrollRect.MovementType.Clamped;
            scrollRect.inertia = false;
            scrollRect.scrollSensitivity = 55;
        }
    }
}
