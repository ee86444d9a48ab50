/*
 * Records red and blue victory points over a session. Scene set-up starts a coroutine that
 * snapshots VPBank every ten seconds, and the session-finished event stops it and takes one final
 * snapshot. Each snapshot pairs the points with a TimeReport and is appended to reports.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments.GameModes;

namespace meldefen.Regiments.PostBattleReports
{
    public class VPReport
    {
        public TimeReport time { get; protected set; }

        public int redVPs { get; protected set; }
        public int blueVPs { get; protected set; }

        public VPReport(TimeReport time, int redVPs, int blueVPs)
        {
            this.time = time;

            this.redVPs = redVPs;
            this.blueVPs = blueVPs;
        }
    }

    public class VPReporter : ReporterBase
    {
        public static VPReporter active
        {
            get { return instanceAccessor.instance; }
        }

        private static SceneSingletonAccessor<VPReporter> instanceAccessor =
            new SceneSingletonAccessor<VPReporter>(false);

        public List<VPReport> reports { get; protected set; }

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();

            // The list is created here, so reports stays null until scene set-up has run.
            reports = new List<VPReport>();
            GameController.active.SessionFinished += EndOfSessionHandler;
            StartCoroutine(VPReporting());
        }

        void EndOfSessionHandler(eSessionEndType endType)
        {
            // StopAllCoroutines halts the ten-second loop, so no snapshot follows the final one.
            StopAllCoroutines();

            ComposeVPReport();
        }

        IEnumerator VPReporting()
        {
            while (true)
            {
                ComposeVPReport();

                // WaitForSeconds uses scaled time, so the interval stretches when the game runs
                // slow and stops while the time scale is zero.
                yield return new WaitForSeconds(10);
            }
        }

        void ComposeVPReport()
        {
            var time = TimeReport.GetCurrentTimeReport();

            var redVPs = VPBank.active.RedVPs;
            var blueVPs = VPBank.active.BlueVPs;

            reports.Add(new VPReport(time, redVPs, blueVPs));
        }
    }
}
