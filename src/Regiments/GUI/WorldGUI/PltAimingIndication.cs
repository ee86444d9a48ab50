/*
 * Drives a fill indicator on a platoon label that shows aim progress in one colour and reload
 * progress in another. The indicator and its background are hidden when neither progress value is
 * available. Supply and transport platoons are flagged once on enable and never show it.
 */
using UnityEngine;
using UnityEngine.UI;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class PltAimingIndication : WorldUIModulePlatoonLinked
    {
        public Color aimColor;
        public Color reloadColor;
        public Image indicator;
        public Image bkg;

        private bool isNonCombat;


        protected override void OnEnable() 
        {
            base.OnEnable();

            // Computed once per enable, so a change to these parameters while enabled is not
            // picked up.
            isNonCombat = platoon.parameters.isSupply || platoon.parameters.displayType == eDisplayType.MDTransport;

            // Both start hidden; for non-combat platoons Update returns early, so they stay
            // hidden.
            bkg.enabled = false;
            indicator.enabled = false;
        }

        private void Update() 
        {
            if (isNonCombat) return;

            // The plain query is tried first, so aim progress wins over reload progress when both
            // report a value.
            if (platoon.weaponQueries.TryGetAimReloadProgress(out float progress))
            {
                indicator.fillAmount = progress;
                indicator.color = aimColor;
                indicator.enabled = true;
                bkg.enabled = true;
            }
            else if (platoon.weaponQueries.TryGetAimReloadProgress(out progress, true))
            {
                // Reached only when the first query fails; the result of the call passing true is
                // drawn in the reload colour.
                indicator.fillAmount = progress;
                indicator.color = reloadColor;
                indicator.enabled = true;
                bkg.enabled = true;
            }
            else
            {
                // Neither query gave a value, so the indicator and its background are hidden.
                indicator.fillAmount = 0;
                indicator.enabled = false;
                bkg.enabled = false;
            }
        }
    }
}
