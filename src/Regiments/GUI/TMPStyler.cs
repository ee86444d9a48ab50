/*
 * Applies its TMPStyle to the TextMeshPro UI text on this object when the base class triggers
 * styling, warning and returning if no style is set.
 */
using UnityEngine;
using TMPro;

namespace meldefen.Regiments.GUI
{
    public class TMPStyler : UIStylerBase, IStyler
    {
        // Fields
        public TMPStyle style;
        
        // Methods
        public override void ApplyStyle()
        {
            if (style == null)
            {
                Debug.LogWarning("Active Styler with no style assigned");
                return;
            }

            TextMeshProUGUI target = GetComponent<TextMeshProUGUI>();
            style.ApplyTo(target);
        }
    }
}
