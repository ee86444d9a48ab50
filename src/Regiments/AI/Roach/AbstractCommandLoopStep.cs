/*
 * Base for loop steps that track one issued command and report, through StepFinished, when that
 * command finishes or is aborted.
 */
using System;

namespace meldefen.Regiments.AI.Roach
{
    public abstract class AbstractCommandLoopStep
    {
        public event Action StepFinished;

        protected Command issuedCmd;

        public virtual void OnAbort()
        {
            if (issuedCmd != null) { issuedCmd.FinishedExecution -= OnCommandFinish; }
            if (issuedCmd != null) { issuedCmd.AbortedExecution -= OnCommandFinish; }
        }
        protected virtual void OnCommandFinish()
        {
            // Unsubscribing first, through the overridable OnAbort, means subclass cleanup runs
            // before listeners hear of the finish.
            OnAbort();
            RaiseStepFinishedEvent();
        }

        protected void RaiseStepFinishedEvent()
        {
            if (StepFinished != null) { StepFinished(); }
        }
    }
}
