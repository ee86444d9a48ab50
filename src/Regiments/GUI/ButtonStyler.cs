/*
 * Applies its assigned ButtonStyle to the Button on its own GameObject, logging a warning and
 * doing nothing when no style is set.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI
{
    public class ButtonStyler : UIStylerBase, IStyler
    {

        public ButtonStyle style;

        public override void ApplyStyle()
        {
            if (style == null)
            {
                Debug.LogWarning("Active Styler with no style assigned");
                return;
            }

            var button = GetComponent<Button>();
            style.ApplyTo(button);

        }
    }
}
