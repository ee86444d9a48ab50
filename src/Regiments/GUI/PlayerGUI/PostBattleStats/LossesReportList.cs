/*
 * Fills a two-column loss table for the player and the enemy. UpdateLabels sets the column
 * headings and colors from the player's side. ParseReports writes the counts: the first report
 * pair always fills the player column and the second pair the enemy column. Each column shows the
 * plain report values, or the session values followed by the report values when the two differ.
 */
using meldefen.Localization;
using meldefen.Regiments.PostBattleReports;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.PostBattleStats
{
    public class LossesReportList : MonoBehaviour
    {
        public Color redColor;
        public Color blueColor;

        public TextMeshProUGUI playerLabel;
        public TextMeshProUGUI enemyLabel;

        [Space(5)]
        public TextMeshProUGUI playerKIA;
        public TextMeshProUGUI playerWIA;
        public TextMeshProUGUI playerMIA;
        public TextMeshProUGUI playerTotal;
        public TextMeshProUGUI playerVeh;
        public TextMeshProUGUI playerHelo;
        public TextMeshProUGUI playerAir;

        [Space(5)]
        public TextMeshProUGUI enemyKIA;
        public TextMeshProUGUI enemyWIA;
        public TextMeshProUGUI enemyMIA;
        public TextMeshProUGUI enemyTotal;
        public TextMeshProUGUI enemyVeh;
        public TextMeshProUGUI enemyHelo;
        public TextMeshProUGUI enemyAir;

        public void UpdateLabels(bool isPlayerRed)
        {
            // Only the headings change here; ParseReports fills the count fields.
            if (isPlayerRed)
            {
                playerLabel.text = LocalizationManager.GetString("LS_PostBattle_Result_Red");
                enemyLabel.text = LocalizationManager.GetString("LS_PostBattle_Result_Blue");
                playerLabel.color = redColor;
                enemyLabel.color = blueColor;
            }
            else
            {
                playerLabel.text = LocalizationManager.GetString("LS_PostBattle_Result_Blue");
                enemyLabel.text = LocalizationManager.GetString("LS_PostBattle_Result_Red");
                playerLabel.color = blueColor;
                enemyLabel.color = redColor;
            }
        }

        /// <summary>
        /// blueReport and redReport must be non-null because their totals are read first. Either
        /// session report may be null, and then the plain report values are shown.
        /// </summary>
        public void ParseReports(TotalLosses blueReport, TotalLosses blueSessReport, TotalLosses redReport, TotalLosses redSessReport)
        {
            var playerTotalLosses = blueReport.kia + blueReport.wia + blueReport.mia;
            var enemyTotalLosses = redReport.kia + redReport.wia + redReport.mia;

            // Only kia, wia and mia decide the format. If those match, vehLost, heloLost and
            // airLost also show the plain report values, even when the session values differ.
            if (blueSessReport == null ||
                (blueSessReport.kia == blueReport.kia && blueSessReport.wia == blueReport.wia && blueSessReport.mia == blueReport.mia))
            {
                playerKIA.text = blueReport.kia.ToString();
                playerWIA.text = blueReport.wia.ToString();
                playerMIA.text = blueReport.mia.ToString();
                // The total is kia + wia + mia; vehLost, heloLost and airLost are not included.
                playerTotal.text = (playerTotalLosses).ToString();
                playerVeh.text = blueReport.vehLost.ToString();
                playerHelo.text = blueReport.heloLost.ToString();
                playerAir.text = blueReport.airLost.ToString();
            }
            else
            {
                var sessionLoss = (blueSessReport.kia + blueSessReport.wia + blueSessReport.mia);
                // Each cell is the session value, a space, then the report value passed through
                // Parentheses and left-padded to six characters, so shorter values line up in a
                // column.
                playerKIA.text = $"{blueSessReport.kia} {blueReport.kia.ToString().Parentheses().PadLeft(6)}";
                playerWIA.text = $"{blueSessReport.wia} {blueReport.wia.ToString().Parentheses().PadLeft(6)}";
                playerMIA.text = $"{blueSessReport.mia} {blueReport.mia.ToString().Parentheses().PadLeft(6)}";
                // In this format, the total shows only the session sum, left-padded to six, with
                // no report total beside it.
                playerTotal.text = (sessionLoss).ToString().PadLeft(6);
                playerVeh.text = $"{blueSessReport.vehLost} {blueReport.vehLost.ToString().Parentheses().PadLeft(6)}";
                playerHelo.text = $"{blueSessReport.heloLost} {blueReport.heloLost.ToString().Parentheses().PadLeft(6)}";
                playerAir.text = $"{blueSessReport.airLost} {blueReport.airLost.ToString().Parentheses().PadLeft(6)}";
            }

            if (redSessReport == null ||
                (redSessReport.kia == redReport.kia && redSessReport.wia == redReport.wia && redSessReport.mia == redReport.mia))
            {
                enemyKIA.text = redReport.kia.ToString();
                enemyWIA.text = redReport.wia.ToString();
                enemyMIA.text = redReport.mia.ToString();
                enemyTotal.text = (enemyTotalLosses).ToString();
                enemyVeh.text = redReport.vehLost.ToString();
                enemyHelo.text = redReport.heloLost.ToString();
                enemyAir.text = redReport.airLost.ToString();
            }
            else
            {
                // The same rules as the player column, applied to the red reports.
                var sessionLoss = (redSessReport.kia + redSessReport.wia + redSessReport.mia);
                enemyKIA.text = $"{redSessReport.kia} {redReport.kia.ToString().Parentheses().PadLeft(6)}";
                enemyWIA.text = $"{redSessReport.wia} {redReport.wia.ToString().Parentheses().PadLeft(6)}";
                enemyMIA.text = $"{redSessReport.mia} {redReport.mia.ToString().Parentheses().PadLeft(6)}";
                enemyTotal.text = (sessionLoss).ToString().PadLeft(6);
                enemyVeh.text = $"{redSessReport.vehLost} {redReport.vehLost.ToString().Parentheses().PadLeft(6)}";
                enemyHelo.text = $"{redSessReport.heloLost} {redReport.heloLost.ToString().Parentheses().PadLeft(6)}";
                enemyAir.text = $"{redSessReport.airLost} {redReport.airLost.ToString().Parentheses().PadLeft(6)}";
            }
        }
    }
}
