/*
 * Applies its assigned BkgStyle to the Image on its own GameObject; with no style assigned it logs
 * a warning and changes nothing.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI
{
    public class BkgStyler : UIStylerBase, IStyler
    {
        public BkgStyle style;

        public override void ApplyStyle()
        {
            if (style == null)
            {
                Debug.LogWarning("Active Styler with no style assigned");
                return;
            }

            var image = GetComponent<Image>();
            style.ApplyTo(image);
        }
    }
}
