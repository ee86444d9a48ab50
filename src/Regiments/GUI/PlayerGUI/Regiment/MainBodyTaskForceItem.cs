/*
 * Task-force entry that adds two things to what TFItemBase shows: a parent-formation label and a
 * national background. It also scales its items up by the factors 1.25 and 1.15. SetItem and Clear
 * each run the base version first, then set or blank the parent-formation label.
 */
using meldefen.Localization;
using meldefen.Regiments.Commanders;

using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    public class MainBodyTaskForceItem : TFItemBase
    {
        public L10NTextReplacer parentFormation;

        public Image nationalBkg;

        //--

        public override float pltUpscale => 1.25f;

        public override float taUpscale => 1.15f;

        //---

        public override void SetItem(TaskForceParameters tfParams)
        {
            base.SetItem(tfParams);

            parentFormation.SetID(tfParams.parentLocID);

            // The logo is re-tinted with regimentIconColor on every SetItem, so the tint always
            // matches the current value of that field.
            regimentIcon.sprite = tfParams.logo;
            regimentIcon.color = regimentIconColor;
            nationalBkg.sprite = tfParams.nationalLogo;
        }

        public override void Clear()
        {
            base.Clear();

            parentFormation.SetID("");
        }
    }
}
