/*
 * Drives a platoon item's health bar. The fill follows the platoon's relative HP, and the color
 * switches to refitColor while the platoon is refitting or retreating.
 */
using UnityEngine;
using UnityEngine.UI;

using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    public class PlatoonItemHPBar : MonoBehaviour
    {
        public UnityEngine.UI.Image fillArea;

        public Color defaultColor;

        public Color refitColor;

        //---

        public void Hide()
        {
            // Only the fill is cleared; the color stays until the next UpdatePlatoonHP.
            fillArea.fillAmount = 0f;
        }

        public void UpdatePlatoonHP(PlatoonCore platoon)
        {
            fillArea.fillAmount = platoon.health.relativeHP;

            if (platoon.refit.isRefitting || platoon.isRetreating)
            {
                fillArea.color = refitColor;
            }
            else
            {
                fillArea.color = defaultColor;
            }
        }
    }
}
