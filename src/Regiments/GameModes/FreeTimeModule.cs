/*
 * Provides an open-ended match clock with no time limit. It reports elapsed stopwatch time for
 * display, is never critical or done, and returns -1 as its limit in minutes. The stopwatch is
 * handed back to TimerManager when this object is destroyed.
 */
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class FreeTimeModule : SceneBehaviour, ITimeModule
    {
        private MBStopwatch stopwatch;

        public void Init()
        {
            stopwatch = TimerManager.active.GetStopwatch();
        }

        private void OnDestroy()
        {
            TimerManager.active.RemoveStopwatch(stopwatch);
        }

        /// <summary>
        /// -1 marks the absence of a limit; it is not a real duration.
        /// </summary>
        public float timeLimitMins { get { return -1f; } }

        public bool isCritical { get { return false; } }

        public bool isDone { get { return false; } }

        public float displayTimeT { get { return 0f; } }

        public float displayTime { get { return stopwatch.timePassed; } }

        public float timePassed { get { return stopwatch.timePassed; } }

        public float realTimePassed { get; protected set; }


        private void Update()
        {
            if (!isPostSetUpDone)
                return;

            // Real time counts only after scene post-setup, which matches the countdown module.
            realTimePassed += Time.unscaledDeltaTime;
        }
    }
}
