/*
 * Holds the parts of a platoon item and fills the shared ones: the type icon, its background, up
 * to two modifier badges, and the platoon and squad names. The price, experience, health,
 * unit-count, units-left, aiming and attack-ping parts are only referenced here, not set. Show and
 * Hide switch the icon, labels and tooltip together.
 */
using meldefen.Regiments.GUI.Tooltips;
using meldefen.Regiments.Platoons;
using meldefen.Localization;

using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    public class PlatoonItemVisuals : MonoBehaviour
    {
        public L10NTextReplacer nameTR;

        public L10NTextReplacer squadNameTR;

        public GameObject mainIconObject;

        public Image icon;

        public Image icon_stack1;

        public Image icon_stack2;

        public Image modifier1;

        public Image modifier2;

        public Image iconBkg;

        //--

        [Space(5)]

        public PlatoonItemPriceController price;

        public PlatoonItemXP experience;

        public PlatoonItemHPBar healthBar;

        public PlatoonItemUnitCountIcons unitCount;

        public PlatoonTooltipCaller toolTip;

        public PlatoonItemUnitsLeft remainingUnits;

        public PlatoonItemAimingIndication aimIndicator;

        public PlatoonItemAttackPinger atkPinger;

        //---

        public void SetIcon(PlatoonParameters pltParams)
        {
            icon.sprite = PlatoonIcons.active.GetByType(pltParams.displayType);
            // Companies get their own background sprite, bkgCoy.
            iconBkg.sprite = pltParams.isCompany ? PlatoonIcons.active.bkgCoy : PlatoonIcons.active.bkg;

            var m1 = PlatoonIcons.active.GetByModifier(pltParams.displayModifier1);
            var m2 = PlatoonIcons.active.GetByModifier(pltParams.displayModifier2);

            // When no sprite is found for a modifier, its badge is hidden, so a badge left over
            // from a reused item does not linger.
            if (m1 == null)
            {
                modifier1.gameObject.SetActive(false);
            }
            else
            {
                modifier1.gameObject.SetActive(true);
                modifier1.sprite = m1;
            }

            if (m2 == null)
            {
                modifier2.gameObject.SetActive(false);
            }
            else
            {
                modifier2.gameObject.SetActive(true);
                modifier2.sprite = m2;
            }
        }

        public void SetPltName(PlatoonParameters pltParams)
        {
            var desc = pltParams.description;
            nameTR.SetID(desc.GetPltLabelName());
            // The squad label gets the infantry loc IDs only when squadRig is set, and an empty ID
            // otherwise.
            squadNameTR.SetID(pltParams.squadRig ? pltParams.infLocIDs : "");
        }

        //---

        public void Show()
        {
            mainIconObject.SetActiveLazy(true);

            nameTR.gameObject.SetActiveLazy(true);
            squadNameTR.gameObject.SetActiveLazy(true);

            toolTip.enabled = true;
        }

        /// <summary>
        /// Hide also hides the aim indicator, the attack pinger and the unit count, and Show does
        /// not turn these back on.
        /// </summary>
        public void Hide()
        {
            mainIconObject.SetActiveLazy(false);

            aimIndicator.Hide();
            atkPinger.Hide();

            unitCount.Hide();

            nameTR.gameObject.SetActiveLazy(false);
            squadNameTR.gameObject.SetActiveLazy(false);

            toolTip.enabled = false;
        }
    }
}
