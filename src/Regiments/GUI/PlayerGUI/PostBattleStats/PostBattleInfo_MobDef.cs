/*
 * Fills the MobDefGameMode summary with the difficulty icon and one VP label and count, after the
 * base writes the end time.
 */
using meldefen.Localization;
using meldefen.Regiments.GameModes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.PostBattleStats
{
    public class PostBattleInfo_MobDef : SkirmishPostBattleInfoBase
    {
        [Space(5)]
        public TextMeshProUGUI blueVPLabel;
        public TextMeshProUGUI blueVPText;

        public Image diffLevel;

        protected override void OnGameFinished(eSessionEndType endType)
        {
            base.OnGameFinished(endType);

            // The cast throws InvalidCastException if the active game mode is any other type.
            var mobDefGM = (MobDefGameMode) GameController.active.gameMode;
            diffLevel.sprite = GlobalIcons.active.GetDifficultySprite(mobDefGM.gmSetup.difficulty);

            // The label text and color follow the player's side, while the count is read from
            // BlueVPs in both cases.
            if (GameQueries.IsPlayerRed)
            {
                blueVPLabel.text = LocalizationManager.GetString("LS_PostBattle_RedVP");
                blueVPLabel.color = redColor;
            }
            else
            {
                blueVPLabel.text = LocalizationManager.GetString("LS_PostBattle_BlueVP");
                blueVPLabel.color = blueColor;
            }

            blueVPText.text = VPBank.active.BlueVPs.ToString();
        }
    }
}
