/*
 * Shows the platoon's localized type name above its callsign, but only while the key bound to
 * Keys_ShiftMod is held.
 */
using TMPro;
using UnityEngine;
using meldefen.Localization;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class PltCallsign : WorldUIModulePlatoonLinked
    {
        public L10NTextReplacer locText;
        public TextMeshProUGUI text;

        private string callSignResized;


        protected override void OnEnable()
        {
            base.OnEnable();

            // Sized once per enable to two below the text's font size, so later font size changes
            // are not reflected.
            callSignResized = platoon.callsign.TagSize(text.fontSize-2);
        }

        private void Update() 
        {
            text.enabled = SettingsManager.active.controlsSettings.Keys_ShiftMod.IsHeld();

            if (text.enabled)
            {
                // Looked up on every frame while the key is held, so the label is rebuilt from
                // current localization each frame.
                string platoonType = LocalizationManager.GetString(LocalizationUtils.GetPlatoonTypeLocID(platoon.parameters.displayType));

                locText.SetID(platoonType, "\n", callSignResized);
            }
        }
    }
}
