/*
 * Keeps a text at its original alpha while the platoon is in Special mode and at a third of it
 * otherwise, so 0.9 becomes 0.3.
 */
using TMPro;
using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class PltFadeTextIfMounted : WorldUIModulePlatoonLinked
    {
        public TextMeshProUGUI text;

        private float origAlpha;


        protected override void Start() 
        {
            base.Start();

            // Read in Start, before Update ever changes the alpha.
            origAlpha = text.color.a;
        }

        private void Update() 
        {
            float targetAlpha = platoon.mode.currentMode == ePltMode.Special ? origAlpha : origAlpha / 3;
            text.color = text.color._SwitchAlpha(targetAlpha);
        }
    }
}
