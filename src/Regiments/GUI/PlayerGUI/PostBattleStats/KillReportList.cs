/*
 * Builds a time-ordered feed of battle events once the session finishes. Unit kills and air losses
 * become KillReportItem entries, and platoon loss reports become LossReportItem entries; each
 * created object is recorded with its event time. After all entries exist, the records are sorted
 * by game time and each object's sibling index is set to match, so the layout shows them in
 * chronological order.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.PostBattleReports;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.PostBattleStats
{
    public class KillReportList : MonoBehaviour
    {
        public GameObject killReportItemPrefab;
        public GameObject pltLossReportItemPrefab;
        public ContentSizeFitter fitter;
        public Transform layout;

        /// <summary>
        /// Pairs each created entry with its event time; the list is rebuilt each time
        /// OnGameFinished runs.
        /// </summary>
        private List<InstanceRecord> records;

        private void Awake()
        {
            layout.ClearChildrenImmediate();
        }

        private void Start()
        {
            GameController.active.SessionFinished += OnGameFinished;
        }

        private void OnGameFinished(eSessionEndType endType)
        {
            GameController.active.SessionFinished -= OnGameFinished;
            records = new List<InstanceRecord>();
            foreach (var ulr in KillReporter.active.unitLossReports)
            {
                var go = Instantiate(killReportItemPrefab, layout);
                var item = go.GetComponent<KillReportItem>();
                item.timeText.text = ulr.time.ToPrintableTime(ulr.time.gameSpan);
                item.SetReport(ulr);
                records.Add(new InstanceRecord(go, ulr.time));
            }

            foreach (var pltLlr in KillReporter.active.pltLossReports)
            {
                // Platoon loss reports flagged isSlave get no entry of their own.
                if (pltLlr.isSlave)
                {
                    continue;
                }

                var go = Instantiate(pltLossReportItemPrefab, layout);
                var item = go.GetComponent<LossReportItem>();
                item.SetReport(pltLlr);
                records.Add(new InstanceRecord(go, pltLlr.time));
            }

            foreach (var alr in KillReporter.active.airLossReports)
            {
                var go = Instantiate(killReportItemPrefab, layout);
                var item = go.GetComponent<KillReportItem>();
                item.SetReport(alr);
                records.Add(new InstanceRecord(go, alr.time));
            }

            // OrderBy is stable, so events with equal times keep their creation order: unit kills,
            // then platoon losses, then air losses.
            records = records.OrderBy(r => r.time.gameSpan).ToList();
            for (var i = 0; i < records.Count; i++)
            {
                // Assigning indices in ascending order moves each entry to its sorted place in the
                // layout.
                records[i].instance.transform.SetSiblingIndex(i);
            }

            // Toggling the fitter makes it recompute the content size after all entries are in
            // place.
            fitter.enabled = false;
            fitter.enabled = true;
            fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
        }

        private class InstanceRecord
        {
            public GameObject instance;
            public TimeReport time;

            public InstanceRecord(GameObject instance, TimeReport time)
            {
                this.instance = instance;
                this.time = time;
            }
        }
    }
}
