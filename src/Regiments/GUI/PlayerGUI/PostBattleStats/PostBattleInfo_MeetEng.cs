/*
 * Fills the meeting-engagement summary with two VP labels and values, after the base writes the
 * end time.
 */
using meldefen.Localization;
using meldefen.Regiments.GameModes;
using TMPro;
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI.PostBattleStats
{
    public class PostBattleInfo_MeetEng : SkirmishPostBattleInfoBase
    {
        [Space(5)]
        public TextMeshProUGUI blueVPLabel;
        [Space(5)]
        public TextMeshProUGUI redVPLabel;
        public TextMeshProUGUI blueVPText;
        public TextMeshProUGUI redVPText;

        protected override void OnGameFinished(eSessionEndType endType)
        {
            base.OnGameFinished(endType);

            // For a red player the labels swap: blueVPLabel gets the red text and color and
            // redVPLabel the blue, so the player's heading stays in the first slot.
            if (GameQueries.IsPlayerRed)
            {
                blueVPLabel.text = LocalizationManager.GetString("LS_PostBattle_RedVP");
                redVPLabel.text = LocalizationManager.GetString("LS_PostBattle_BlueVP");
                blueVPLabel.color = redColor;
                redVPLabel.color = blueColor;
            }
            else
            {
                blueVPLabel.text = LocalizationManager.GetString("LS_PostBattle_BlueVP");
                redVPLabel.text = LocalizationManager.GetString("LS_PostBattle_RedVP");
                blueVPLabel.color = blueColor;
                redVPLabel.color = redColor;
            }

            // The values do not swap: blueVPText always shows BlueVPs and redVPText always shows
            // RedVPs.
            blueVPText.text = VPBank.active.BlueVPs.ToString();
            redVPText.text = VPBank.active.RedVPs.ToString();
        }
    }
}
