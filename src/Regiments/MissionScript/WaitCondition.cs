/*
 * Reports met when a timer from TimerManager finishes; realTime chooses GetRTTimer instead of
 * GetTimer.
 */
using System;
using UnityEngine;

namespace meldefen.Regiments.MissionScript
{
    public class WaitCondition : MBCondition, ICondition
    {
        private MBTimer timer;

        public WaitCondition(float waitTime, bool realTime = false)
            : base(null)
        {
            timer = realTime ?
                TimerManager.active.GetRTTimer(waitTime) :
                TimerManager.active.GetTimer(waitTime);

            // The timer is stopped at once, so the wait counts only from Activate.
            timer.Stop();

            conditionCheck = new System.Func<bool>(() => { return timer.isDone; });
        }

        public override void Activate()
        {
            base.Activate();

            timer.Start();
        }
    }
}
