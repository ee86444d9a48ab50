/*
 * Draws one platoon in the multi-select panel. Start hides the price, remaining-units, aim and
 * attack widgets. Each frame while a platoon is bound, Update redraws the health bar, aim
 * indicator, attack pinger, unit count and experience level from it. SetPlatoon binds a platoon
 * and sets its name and icon once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    using Platoons;
    public class MultiSelectPlatoonItem : MonoBehaviour
    {
        public Button button;
        [HideInInspector]
        public PlatoonCore platoon;
        public PlatoonItemVisuals piVis;

        void Start()
        {
            piVis.price.Hide();
            piVis.remainingUnits.Hide();
            piVis.aimIndicator.Hide();
            piVis.atkPinger.Hide();
        }

        void Update()
        {
            // MultiSelectPanel clears platoon on hidden items, so those items skip all per-frame
            // work.
            if (NullChecks.isNull(platoon))
            {
                return;
            }

            // Set only while a platoon is bound; a null platoon leaves the last value in place.
            button.interactable = true;

            piVis.healthBar.UpdatePlatoonHP(platoon);
            piVis.aimIndicator.UpdatePlatoonAim(platoon);
            piVis.atkPinger.UpdatePinger(platoon);
            piVis.unitCount.SetCount(platoon.isCompany, platoon.unitCount);
            piVis.experience.SetXP(platoon.experience.XPLevel);
        }

        public virtual void SetPlatoon(PlatoonCore platoon)
        {
            this.platoon = platoon;
            piVis.SetPltName(platoon.parameters);
            piVis.SetIcon(platoon.parameters);
        }
    }
}
