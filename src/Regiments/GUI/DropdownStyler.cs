/*
 * Applies its assigned DropdownStyle to the TMP_Dropdown on its own GameObject; a missing style
 * only produces a warning and leaves the dropdown unchanged.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI
{
    public class DropdownStyler : UIStylerBase, IStyler
    {
        public DropdownStyle style;

        public override void ApplyStyle()
        {
            if (style == null)
            {
                Debug.LogWarning("Active Styler with no style assigned");
                return;
            }

            var dropdown = GetComponent<TMP_Dropdown>();
            style.ApplyTo(dropdown);
        }
    }
}
