/*
 * Shows a single-sentence loss message for a platoon or company, with its time, built from
 * localized pieces around the lost unit's callsign and name.
 */
using meldefen.Localization;
using meldefen.Regiments.PostBattleReports;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.PostBattleStats
{
    public class LossReportItem : MonoBehaviour
    {
        public TextMeshProUGUI text;
        public TextMeshProUGUI timeText;
        public Image line;

        public void SetReport(LossReport ulr)
        {
            var color = ulr.losingCmdr.color;
            // The callsign and name take the losing commander's color, while the line tint takes
            // the killing commander's color.
            var callsignAndDesection = $"{ulr.lossCallsign} {ulr.lossParams.displayName.Parentheses()}".TagColor(color);
            var enclosure = ulr.lossParams.isCompany ? "LS_Company" : "LS_PostBattle_PlatoonAnnihilated_1";
            text.text = LocalizationManager.GetString(enclosure, " ", callsignAndDesection, " ", "LS_PostBattle_PlatoonAnnihilated_2");
            timeText.text = ulr.time.ToPrintableTime(ulr.time.gameSpan);
            line.color = ulr.killingCmdr.color._SwitchAlpha(0.1f);
        }
    }
}
