/*
 * Fills one high-score entry: a killer line tinted with the killing commander's color, and one
 * white row per victim platoon type in the order the list is given.
 */
using System.Collections.Generic;
using meldefen.Localization;
using meldefen.Regiments.PostBattleReports;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.PostBattleStats
{
    public class KillHiScoreItem : MonoBehaviour
    {
        public KillItem killer;
        public Image killBand;
        public GameObject victimPrefab;
        public Transform victimLayout;

        private void Awake()
        {
            // Empties the victim layout so it holds only rows added by SetReport.
            victimLayout.ClearChildren();
        }

        public void SetReport(StackBase killerStack, LossReport ulr, List<KillHiScore.VictimRecord> victimRecords)
        {
            var killerColor = ulr.killingCmdr.color;
            var victimColor = Color.white;
            killBand.color = killerColor._SwitchAlpha(0.3f);

            killer.SetItem(
                killerColor,
                MakeNameString(ulr.killingCmdr.displayName, ulr.killerCallsign, ulr.killerParams.displayName),
                PlatoonIcons.active.GetByType(ulr.killerParams.displayType)
            );

            for (var i = 0; i < victimRecords.Count; i++)
            {
                var record = victimRecords[i];
                var victim = Instantiate(victimPrefab, victimLayout).GetComponent<KillHiScoreVictimItem>();
                var pltParams = record.lossParams;
                // Mechanized platoons show "displayName - infDisplayName"; all others show
                // displayName alone.
                var unitName = $"{pltParams.displayName}{(pltParams.isMechanized ? $" - {pltParams.infDisplayName}" : "")}";
                victim.SetItem(
                    victimColor,
                    unitName,
                    record.count,
                    PlatoonIcons.active.GetByType(pltParams.displayType)
                );
            }
        }

        private string MakeNameString(string cmdrName, string callsign, string displayName)
        {
            // The callsign and commander lines use 0.8 of the killer text size, so a size of 20
            // gives 16. The result has three lines: platoon name, the callsign through Parentheses
            // (an empty line when there is no callsign), and the commander name.
            var refFontSize = killer.text.fontSize;
            var smallFontSize = refFontSize * 0.8f;
            callsign = callsign.Length == 0 ? "" : callsign.Parentheses();
            return $"{displayName}\n" + $"<size={smallFontSize}>{callsign}\n" + $"{cmdrName}</size>";
        }
    }
}
