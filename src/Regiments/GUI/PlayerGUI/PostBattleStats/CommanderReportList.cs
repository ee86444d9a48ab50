/*
 * Builds the post-battle commander table when the session ends. Start subscribes to the
 * session-finished event, and the handler unsubscribes before adding one report row per listed
 * commander. For each commander it walks every unit loss report, counting kills and losses and
 * summing their prices. The ratio it shows is based on the summed value, not on the counts.
 */
using meldefen.Regiments.Commanders;
using meldefen.Regiments.PostBattleReports;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.PostBattleStats
{
    public class CommanderReportList : MonoBehaviour
    {
        [SerializeField]
        GameObject cmdrReportPrefab;

        void Start()
        {
            GameController.active.SessionFinished += OnGameFinished;
        }

        void OnGameFinished(eSessionEndType endType)
        {
            // Unsubscribing first means a later session end cannot add a second set of rows.
            GameController.active.SessionFinished -= OnGameFinished;

            foreach (var cmdr in GameQueries.commanders)
            {
                // Dummy slots, the White side and commanders flagged to hide are left out of the
                // table.
                if (cmdr.slot == eCommanderSlots.Dummy ||
                    cmdr.side == eSides.White ||
                    cmdr.hideInResults)
                {
                    continue;
                }

                var item = GameObject.Instantiate(cmdrReportPrefab, transform).GetComponent<CommanderReportItem>();

                int kills = 0;
                int losses = 0;

                int kValue = 0;
                int lValue = 0;

                foreach (var rep in KillReporter.active.unitLossReports)
                {
                    // Because of the else-if, a report in which this commander is both the killer
                    // and the loser counts only as a kill.
                    if (rep.killingCmdr == cmdr)
                    {
                        kills++;
                        kValue += rep.lossParams.price;
                    }
                    else if (rep.losingCmdr == cmdr)
                    {
                        losses++;
                        lValue += rep.lossParams.price;
                    }
                }

                // Uses value, not counts: kills worth 300 against losses worth 200 give 1.5. When
                // no value was lost the ratio is shown as 1.
                float kdRatio = lValue == 0 ? 1 : (1f * kValue / lValue);

                // Player commanders get their display name on the first line and others get an
                // empty first line, so the task force name always sits on line two; only the first
                // task force is used.
                var cmdrName = (cmdr is PlayerCommander ? cmdr.displayName : "") + "\n" + cmdr.taskForces[0].parameters.displayName;

                item.Set(cmdr.taskForces[0].parameters.nationalLogo, cmdr.color, cmdrName, kills, losses, kdRatio);
            }
        }
    }
}
