/*
 * Loop step that waits on a supplied timer: the timer starts on construction, and when it elapses
 * the step stops it, clears its events and raises StepFinished.
 */
using System;
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.UserActions.Move;

namespace meldefen.Regiments.AI.Roach
{
    public class WaitLoopStep : ILoopStep
    {
        public event Action StepFinished;

        MBTimer timer;
        private RoachAI emittingRoach;

        public WaitLoopStep(RoachAI emittingRoach, MBTimer timer)
        {
            this.emittingRoach = emittingRoach;
            this.timer = timer;
            timer.Start();
            timer.TimerElapsed += OnTimerFinish;
        }

        /// <summary>
        /// Stops the timer and clears its events; runs on abort and also on a normal finish, before
        /// StepFinished is raised.
        /// </summary>
        public void OnAbort()
        {
            if (this.timer != null)
            {
                this.timer.Stop();
                this.timer.ClearEvents();
            }
        }

        protected void OnTimerFinish()
        {
            OnAbort();
            RaiseStepFinishedEvent();
        }

        protected void RaiseStepFinishedEvent()
        {
            if (StepFinished != null)
            {
                StepFinished();
            }
        }
        
        public void OnUpdate()
        {
        }

        public virtual void OnDrawGizmos()
        {
        }
    }
}
