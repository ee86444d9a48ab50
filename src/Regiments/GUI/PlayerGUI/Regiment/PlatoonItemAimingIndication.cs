/*
 * Shows an aim or reload progress fill for heavy-artillery platoons only. Each update starts
 * hidden. If the aim-progress query succeeds, the indicator is filled in aimColor. Otherwise, if
 * the query with the extra true argument succeeds, it is filled in reloadColor. If neither
 * succeeds, it stays hidden.
 */
using meldefen.Regiments.Platoons;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    public class PlatoonItemAimingIndication : MonoBehaviour
    {
        public Color aimColor;
        public Color reloadColor;

        public Image indicator;
        public Image bkg;

        public void Hide()
        {
            bkg.enabled = false;
            indicator.enabled = false;
        }

        public void UpdatePlatoonAim(PlatoonCore platoon)
        {
            // Hiding first means platoons that are not heavy artillery return with both images
            // off.
            Hide();

            if (!platoon.parameters.isHeavyArtillery) return;

            float progress;

            if (platoon.weaponQueries.TryGetAimReloadProgress(out progress))
            {
                // Image keeps fillAmount between 0 and 1, so progress is used as a fraction of a
                // full fill.
                indicator.fillAmount = progress;
                indicator.color = aimColor;
                indicator.enabled = true;
                bkg.enabled = true;
                return;
            }

            if (platoon.weaponQueries.TryGetAimReloadProgress(out progress, true))
            {
                indicator.fillAmount = progress;
                indicator.color = reloadColor;
                indicator.enabled = true;
                bkg.enabled = true;
                return;
            }

            indicator.fillAmount = 0;
            indicator.enabled = false;
            bkg.enabled = false;
        }
    }
}
