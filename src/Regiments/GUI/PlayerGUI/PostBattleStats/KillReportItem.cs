/*
 * Renders one entry in the battle feed: a killer side and a loss side, each drawn by a KillItem,
 * plus the game time of the event. One SetReport overload handles unit loss reports and the other
 * handles air unit loss reports; both use the name formatting below.
 */
using meldefen.Localization;
using meldefen.Regiments.PostBattleReports;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.PostBattleStats
{
    public class KillReportItem : MonoBehaviour
    {
        public KillItem killer;
        public KillItem loss;
        public TextMeshProUGUI timeText;
        public Image line;

        public void SetReport(LossReport ulr)
        {
            var killerColor = ulr.killingCmdr.color;
            var victimColor = ulr.losingCmdr.color;
            line.color = killerColor._SwitchAlpha(0.1f);

            // Without killer parameters, the killer side shows the localized
            // LS_PostBattle_TacStrike text in white and no icon.
            if (ulr.killerParams == null)
            {
                killer.SetItem(killerColor, LocalizationManager.GetString("LS_PostBattle_TacStrike").TagColor(Color.white), null);
            }
            else
            {
                killer.SetItem(killerColor, MakeNameString(ulr.killingCmdr.displayName, ulr.killerCallsign, GetPltDisplayName(ulr.killerParams)),
                    PlatoonIcons.active.GetByType(ulr.killerParams.displayType));
            }

            loss.SetItem(victimColor, MakeNameString(ulr.losingCmdr.displayName, ulr.lossCallsign, GetPltDisplayName(ulr.lossParams)),
                PlatoonIcons.active.GetByType(ulr.lossParams.displayType));
            timeText.text = ulr.time.ToPrintableTime(ulr.time.gameSpan);
        }

        public void SetReport(AirUnitLossReport alr)
        {
            var killerColor = alr.killingCmdr.color;
            var victimColor = alr.losingCmdr.color;
            line.color = killerColor._SwitchAlpha(0.1f);

            if (alr.killerParams == null)
            {
                killer.SetItem(killerColor, LocalizationManager.GetString("LS_PostBattle_TacStrike").TagColor(Color.white), null);
            }
            else
            {
                killer.SetItem(killerColor, MakeNameString(alr.killingCmdr.displayName, alr.killerCallsign, GetPltDisplayName(alr.killerParams)),
                    PlatoonIcons.active.GetByType(alr.killerParams.displayType));
            }

            // Air losses pass no callsign, so the second line holds only the commander name. The
            // first line is the localized long description, and the icon is the shared air unit
            // icon.
            loss.SetItem(victimColor, MakeNameString(alr.losingCmdr.displayName, "",
                    LocalizationManager.GetString(alr.lossParams.description.GetGameLongLocIDs()).TagColor(Color.white)),
                PlatoonIcons.active.airUnitIcon);
            timeText.text = alr.time.ToPrintableTime(alr.time.gameSpan);
        }

        private string GetPltDisplayName(PlatoonParameters pltParams)
        {
            // Mechanized units put displayName and infDisplayName on two lines; the other branch
            // ends with a newline, so both produce the same number of lines in MakeNameString.
            if (pltParams.isMechanized)
            {
                return $"{pltParams.displayName}\n{pltParams.infDisplayName}".TagColor(Color.white);
            }

            return $"{pltParams.displayName}\n".TagColor(Color.white);
        }

        private string MakeNameString(string cmdrName, string callsign, string displayName)
        {
            // The killer text size is the reference even for the loss side: 20 gives 16. The
            // second line reads "callsign - cmdrName", or only cmdrName when the callsign is null
            // or empty.
            var refFontSize = killer.text.fontSize;
            var smallFontSize = refFontSize * 0.8f;
            return $"{displayName} \n" +
                   $"{(!callsign.IsNullOrEmpty() ? $"{callsign} - {cmdrName}" : $"{cmdrName}")}".TagSize(smallFontSize);
        }
    }
}
