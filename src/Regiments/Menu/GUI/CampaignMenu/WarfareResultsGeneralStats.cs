/*
 * Fills the general statistics block of the campaign results from the slot's final save: victory
 * and operation point counts, the VP bar, the number of phases played, the difficulty label and
 * icon, and the losses report. Init reads from finalSave and campSaveState and writes each widget
 * directly.
 */
using meldefen.Localization;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.GUI.PlayerGUI.PostBattleStats;
using meldefen.Regiments.SaveStates;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    public class WarfareResultsGeneralStats : MonoBehaviour
    {
        public TextMeshProUGUI vpCount;
        public VPBarPanel vpBar;
        public TextMeshProUGUI opCount;

        public TextMeshProUGUI totalTime;

        public L10NTextReplacer difficulty;
        public Image difficultyIcon;

        public LossesReportList lossesReportList;

        public void Init(WarfareSaveSlotRecord slotRecord)
        {
            var campDesc = slotRecord.campDesc;
            var campState = slotRecord.campSaveState;
            var finalSave = slotRecord.finalSave;

            vpCount.text = finalSave.playerSave.VPs.ToString();
            vpBar.Init(slotRecord, finalSave);
            
            opCount.text = finalSave.playerSave.OPs.ToString();

            // Shows phaseProgress plus one, e.g. progress 4 displays 5.
            totalTime.text = (slotRecord.campSaveState.phaseProgress + 1).ToString();

            // There is no default case, so a difficulty outside these four leaves the label and
            // icon as they were.
            switch (slotRecord.campSaveState.difficulty)
            {
                case eModeDifficulty.Easy:
                    difficulty.SetID("LS_GM_Diff_VEasy");
                    difficultyIcon.sprite = GlobalIcons.active.diff_Easy;
                    break;
                case eModeDifficulty.Medium:
                    difficulty.SetID("LS_GM_Diff_Easy");
                    difficultyIcon.sprite = GlobalIcons.active.diff_Med;
                    break;
                case eModeDifficulty.Hard:
                    difficulty.SetID("LS_GM_Diff_Medium");
                    difficultyIcon.sprite = GlobalIcons.active.diff_Hard;
                    break;
                case eModeDifficulty.Master:
                    difficulty.SetID("LS_GM_Diff_Hard");
                    difficultyIcon.sprite = GlobalIcons.active.diff_Master;
                    break;
            }
            
            // Coalition coloring needs both the player setting and a coalition other than
            // Unrestricted.
            var useCoalition = SettingsManager.active.gameSettings.UseCoalitionColors &&
                               finalSave.playerSave.coalition != eCoalitions.Unrestricted;
            lossesReportList.UpdateLabels(useCoalition);
            lossesReportList.ParseReports(finalSave.killSaves.blueLosses, null, finalSave.killSaves.redLosses, null);
        }
    }
}
