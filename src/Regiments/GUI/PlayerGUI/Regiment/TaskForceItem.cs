/*
 * Shop card for one task force. It adds a localized type description, uses the type logo as the
 * regiment icon, and shows a price tag only when the price is non-zero; Clear also blanks the
 * description.
 */
using UnityEngine;
using TMPro;
using meldefen.Localization;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    public class TaskForceItem : TFItemBase 
    {
        public L10NTextReplacer description;

        public GameObject priceTagGO;
        public TextMeshProUGUI price;

        public override void SetItem(TaskForceParameters tfParams)
        {
            base.SetItem(tfParams);

            tfName.SetID(tfParams.nameLocID);
            description.SetID(tfParams.tfTypeLocID);

            // Sets the sprite that the base class leaves null after Clear.
            regimentIcon.sprite = tfParams.typeLogo;
            regimentIcon.color = regimentIconColor;

            // A zero price hides the whole tag instead of showing 0.
            if (tfParams.OP_price == 0)
            {
                priceTagGO.SetActiveLazy(false);
            }
            else
            {
                priceTagGO.SetActiveLazy(true);
                price.text = tfParams.OP_price.ToString();
            }


        }

        public override void Clear()
        {
            base.Clear();

            description.SetID("");
        }
    }
}
