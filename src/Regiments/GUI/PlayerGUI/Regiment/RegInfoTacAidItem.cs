/*
 * Fills a tactical aid entry from a TacAidArticle with a two-line localized name, the icon, the
 * price without decimals, and the tooltip's parameters.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using meldefen.Localization;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    public class RegInfoTacAidItem : MonoBehaviour
    {
        public TacAidItemVisuals taVis;

        public virtual void SetArticle(TacAidArticle taAr)
        {
            taVis.nameText.SetID(taAr.tacAidParameters.string1LocID, "\n",
                                 taAr.tacAidParameters.string2LocID);

            taVis.icon.sprite = taAr.tacAidParameters.icon;

            // The "0" format shows no decimals, so a fractional price is rounded.
            taVis.counterText.text = taAr.actualPrice.ToString("0");

            taVis.toolTip.tacAidParams = taAr.tacAidParameters;

        }
    }
}
