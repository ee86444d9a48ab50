/*
 * Builds the post-battle high-score panel of killers ranked by the value of what they destroyed.
 * When the session finishes, the handler groups every unit loss report by killer stack and then by
 * victim platoon parameters, counting kills. It sorts killers with HiScoreRecord.CompareTo and
 * creates a KillHiScoreItem for each qualifying one, with victim rows ordered by
 * VictimRecord.CompareTo.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.PostBattleReports;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.PostBattleStats
{
    public class KillHiScore : MonoBehaviour
    {
        public GameObject itemPrefab;
        public ContentSizeFitter fitter;
        public Transform layout;
        public GameObject parentGO;

        /// <summary>
        /// The loop stops only once the index exceeds this value, so with 6 the records at indices
        /// 0 through 6 are examined.
        /// </summary>
        public int maxHiScoreEntities = 6;

        private void Awake()
        {
            // Empties the layout so it holds only the entries created in OnGameFinished.
            layout.ClearChildrenImmediate();
        }

        private void Start()
        {
            GameController.active.SessionFinished += OnGameFinished;
        }

        private void OnGameFinished(eSessionEndType endType)
        {
            // Unsubscribing first means the handler runs once, even if the event is raised again.
            GameController.active.SessionFinished -= OnGameFinished;
            var recordList = new List<HiScoreRecord>();
            foreach (var ulr in KillReporter.active.unitLossReports)
            {
                var killer = ulr.killerStack;

                if (killer == null)
                {
                    // Losses with no killer stack are left out of the ranking.
                    continue;
                }

                // Killers are matched by reference.
                var record = recordList.Find(r => r.killerStack == killer);
                if (record == null)
                {
                    record = new HiScoreRecord(killer);
                    recordList.Add(record);
                }

                // Victims are grouped by PlatoonParameters compared with ==, so each platoon type
                // a killer destroyed gets one row.
                var vicRecord = record.victims.Find(v => v.lossParams == ulr.lossParams);
                if (vicRecord == null)
                {
                    vicRecord = new VictimRecord(ulr, ulr.lossParams);
                    record.victims.Add(vicRecord);
                }

                // A new record starts at zero, so after this increment every victim record holds
                // at least one kill.
                vicRecord.count++;
            }

            // Sorts by descending total adjusted price of the kills, so the most valuable kills
            // come first.
            recordList.Sort();
            var hasItem = false;
            for (var i = 0; i < recordList.Count; i++)
            {
                if (i > maxHiScoreEntities)
                {
                    break;
                }

                var record = recordList[i];
                // A killer with fewer than three kills in total gets no entry, but its index still
                // counts toward maxHiScoreEntities.
                if (record.victims.Sum(v => v.count) < 3)
                {
                    continue;
                }

                var item = Instantiate(itemPrefab, layout).GetComponent<KillHiScoreItem>();
                // Puts the most-killed victim type first; that type's first loss report supplies
                // the killer's color, callsign and platoon parameters.
                record.victims.Sort();
                item.SetReport(record.killerStack, record.victims[0].refUlr, record.victims);
                hasItem = true;
            }

            if (!hasItem)
            {
                // With no qualifying killer, the whole panel is hidden and the fitter is not
                // touched.
                parentGO.SetActive(false);
                return;
            }

            // Turning the fitter off and on again makes it recompute its size with the newly added
            // items.
            fitter.enabled = false;
            fitter.enabled = true;
            fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
        }

        public class HiScoreRecord : System.IComparable<HiScoreRecord>
        {
            public StackBase killerStack;
            public List<VictimRecord> victims;

            public HiScoreRecord(StackBase killerStack)
            {
                this.killerStack = killerStack;
                this.victims = new List<VictimRecord>();
            }

            /// <summary>
            /// Orders by descending value: the other record's total minus this one's. Each victim
            /// type counts its adjusted price once per kill.
            /// </summary>
            public int CompareTo(HiScoreRecord other)
            {
                if (other == null)
                {
                    return 1;
                }

                return other.victims.Sum(v => v.lossParams.GetAdjustedPrice(1) * v.count)
                       - victims.Sum(v => v.lossParams.GetAdjustedPrice(1) * v.count);
            }
        }

        public class VictimRecord : System.IComparable<VictimRecord>
        {
            public LossReport refUlr;
            public PlatoonParameters lossParams;
            public int count;

            public VictimRecord(LossReport refUlr, PlatoonParameters pltParams)
            {
                this.refUlr = refUlr;
                this.lossParams = pltParams;
                this.count = 0;
            }

            public int CompareTo(VictimRecord other)
            {
                if (other == null)
                {
                    return 1;
                }

                // Descending by kill count: with counts 5 and 2, the record with 5 sorts first.
                return other.count - count;
            }
        }
    }
}
