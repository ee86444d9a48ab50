/*
 * Sets a UI image's fill amount each frame from a value supplied by subclasses; the Image clamps
 * it to the 0 to 1 range.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public abstract class AbstractBarFiller : WorldUIModuleBase
    {
        public Image bar;
        protected abstract float GetFillProgress();

        protected virtual void Update()
        {
            bar.fillAmount = GetFillProgress();
        }
    }
}
