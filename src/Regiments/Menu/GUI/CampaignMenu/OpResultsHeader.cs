/*
 * Shows the outcome banner for a finished operation: Init picks one of two mirrored sets of three
 * images and sets the headline text from a fixed table of localization IDs. A Defeat result lights
 * the loss set and hides the victory set, and every other result does the reverse. WarfareResults
 * and ProcOpMenuPhasesList call Init with the stored result.
 */
using meldefen.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    public class OpResultsHeader : MonoBehaviour
    {
        public L10NTextReplacer resultText;

        [Space(10)] public Image victoryHighlight;
        public Image victoryIcon;
        public Image victoryIcon_R;

        [Space(10)] public Image lossHighlight;
        public Image lossIcon;
        public Image lossIcon_R;

        /// <summary>
        /// Both image sets are written on every call, so a reused header that switches from victory
        /// to defeat keeps no stale images.
        /// </summary>
        public void Init(eOpResult result)
        {
            if (result == eOpResult.Defeat)
            {
                victoryHighlight.enabled = false;
                victoryIcon.enabled = false;
                victoryIcon_R.enabled = false;

                lossHighlight.enabled = true;
                lossIcon.enabled = true;
                lossIcon_R.enabled = true;
            }
            else
            {
                victoryHighlight.enabled = true;
                victoryIcon.enabled = true;
                victoryIcon_R.enabled = true;

                lossHighlight.enabled = false;
                lossIcon.enabled = false;
                lossIcon_R.enabled = false;
            }

            resultText.SetID(GetResultString(result));
        }
        
        /// <summary>
        /// Maps each result to its text ID, e.g. Major gives "LS_WFResults_OpVictory2"; any other
        /// value throws ArgumentException, which in Init happens after the images have already been
        /// toggled.
        /// </summary>
        private string GetResultString(eOpResult result)
        {
            switch (result)
            {
                case eOpResult.Defeat:
                    return "LS_WFResults_OpDefeat";
                case eOpResult.Minor:
                    return "LS_WFResults_OpVictory1";
                case eOpResult.Major:
                    return "LS_WFResults_OpVictory2";
                case eOpResult.Total:
                    return "LS_WFResults_OpVictory3";
                default: throw new System.ArgumentException();
            }
        }
    }
}
