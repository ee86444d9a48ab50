/*
 * Fills a platoon entry in the regiment info view from a PlatoonArticle. Through the shared
 * PlatoonItemVisuals it shows the name, icon, price, experience, unit count and stack information.
 * Start hides the health bar, aim indicator and attack pinger parts of those visuals.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using meldefen.Localization;
using meldefen.Regiments.Shopping;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    public class RegInfoPlatoonItem : MonoBehaviour
    {
        public PlatoonItemVisuals piVis;

        public PlatoonArticle pltArticle { get; protected set;}

        void Start()
        {
            piVis.healthBar.Hide ();
            piVis.aimIndicator.Hide ();
            piVis.atkPinger.Hide ();
        }

        public virtual void SetArticle(PlatoonArticle pa) 
        {
            // Kept so other code can read which article this entry shows.
            pltArticle = pa;

            piVis.iconBkg.color = Color.black;

            piVis.toolTip.SetPltData(pa.platoonParameters, null, pa);

            piVis.SetPltName(pa.platoonParameters);

            piVis.SetIcon(pa.platoonParameters);
            // Stack icons show how many full platoons the limit covers: with maxUnitCount 4, a
            // unitLimit of 8 shows the first icon and 12 or more shows both.
            piVis.icon_stack1.gameObject.SetActive(pa.isLimitedStack == true && pa.unitLimit >= pa.maxUnitCount * 2);
            piVis.icon_stack2.gameObject.SetActive(pa.isLimitedStack == true && pa.unitLimit >= pa.maxUnitCount * 3);

            piVis.price.SetPrice(pa.price);

            piVis.experience.SetXP(pa.initXPlevel);

            // Only limited stacks show the remaining-units counter, which is set to the unit
            // limit.
            if (pa.isLimitedStack)
            {
                piVis.remainingUnits.Show();
                piVis.remainingUnits.SetValue(pa.unitLimit);
            }
            else
            {
                piVis.remainingUnits.Hide();
            }

            piVis.unitCount.SetCount(pa.platoonParameters.isCompany, pa.maxUnitCount);
        }
    }
}
