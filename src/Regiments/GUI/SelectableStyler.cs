/*
 * Applies its SelectableStyle to the Selectable on this object when the base class triggers
 * styling. With no style assigned, it logs a warning and changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI
{
    public class SelectableStyler : UIStylerBase, IStyler
    {
        // Fields
        public SelectableStyle style;

        // Methods
        public override void ApplyStyle()
        {
            if (style == null)
            {
                Debug.LogWarning("Active Styler with no style assigned");
                return;
            }

            Selectable target = GetComponent<Selectable>();
            style.ApplyTo(target);
        }
    }
}
