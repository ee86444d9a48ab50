/*
 * Applies its SliderStyle to the Slider on this object when the base class triggers styling. With
 * no style assigned, it logs a warning and returns.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI
{
    public class SliderStyler : UIStylerBase, IStyler
    {
        // Fields
        public SliderStyle style;
        
        // Methods
        public override void ApplyStyle()
        {
            if (style == null)
            {
                Debug.LogWarning("Active Styler with no style assigned");
                return;
            }

            Slider target = GetComponent<Slider>();
            style.ApplyTo(target);
        }
    }
}
