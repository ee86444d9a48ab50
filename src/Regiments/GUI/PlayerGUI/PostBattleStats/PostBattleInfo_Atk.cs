/*
 * Fills the attack-mode summary: the difficulty icon, the player's VP label and count, and the
 * number of objectives the attacker holds at the end.
 */
using System.Linq;
using meldefen.Localization;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.Zones;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.PostBattleStats
{
    public class PostBattleInfo_Atk : SkirmishPostBattleInfoBase
    {
        [Space(5)]
        public TextMeshProUGUI blueVPLabel;
        public TextMeshProUGUI blueVPText;

        public TextMeshProUGUI objsCappedText;

        public Image diffLevel;

        protected override void OnGameFinished(eSessionEndType endType)
        {
            base.OnGameFinished(endType);

            // The cast throws InvalidCastException if the active game mode is not an AtkGameMode.
            var atkGM = (AtkGameMode) GameController.active.gameMode;
            diffLevel.sprite = GlobalIcons.active.GetDifficultySprite(atkGM.gmSetup.difficulty);

            // The label text and color follow the player's side, while the number is read from
            // BlueVPs either way.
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

            var gm = ((AtkGameMode) GameController.active.gameMode);
            // Counts the objectives whose core allegiance BelongsTo the setup's attacker.
            objsCappedText.text = gm.GetComponent<AtkGMZoneManager>().objectives.Count(o => o.core.allegiance.BelongsTo(gm.gmSetup.attacker)).ToString();
        }
    }
}
