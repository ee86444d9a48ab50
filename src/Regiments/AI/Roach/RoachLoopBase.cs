/*
 * Holds the state shared by every roach loop: the roach, its swarm, skitter and platoon, a
 * three-value lifecycle state and a list of loop steps. Only the front step is updated or drawn
 * each tick, so queued steps run one at a time in order. Completion aborts and clears all steps
 * and issues a cancel order to the platoon.
 */
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.Platoons;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.AI.Roach
{
    public abstract class RoachLoopBase
    {
        protected enum eState { Idle, Active, Complete}

        protected RoachAI roach;
        protected eState state = eState.Idle;
        protected List<ILoopStep> loopSteps = new List<ILoopStep>();

        #region Helpers
        //Hmm, too bad we can't access the stack properly
        protected SwarmAI swarm => roach.swarm;
        protected SkitterAI skitter => roach.skitter;
        protected PlatoonCore platoon => roach.platoon;

        /// <summary>
        /// Wraps an order in an OrderLoopStep and appends it; the callback runs when the step
        /// raises StepFinished.
        /// </summary>
        protected void AddLoopStep(AbstractOrder order, System.Action action)
        {
            OrderLoopStep loopStep = new OrderLoopStep(order);
            loopStep.StepFinished += action;
            loopSteps.Add(loopStep);
        }
        protected void AddLoopStep(ILoopStep loopStep, System.Action action)
        {
            loopStep.StepFinished += action;
            loopSteps.Add(loopStep);
        }
        #endregion

        public virtual bool isComplete => false;

        public virtual void OnDestroy() { } //Suggested

        /// <summary>
        /// Resets to Idle, aborts and clears every step, then cancels the platoon's orders, so
        /// subclasses should call this when ending.
        /// </summary>
        public virtual void OnCompletion()
        {
            state = eState.Idle;
            ClearLoopSteps();
            CancelOrder cancelCommand = new CancelOrder(roach.platoon);
            cancelCommand.Issue();
        }

        protected virtual void ClearLoopSteps()
        {
            loopSteps.ForEach(es => es.OnAbort());
            loopSteps.Clear();
        }

        public virtual void OnStart() { }
        public virtual void OnUpdate()
        {
            var step = loopSteps.FirstOrDefault();
            if (step != null)
                step.OnUpdate();
        }

        public virtual void OnDrawGizmos()
        {
            var step = loopSteps.FirstOrDefault();
            if (step != null)
                step.OnDrawGizmos();
        }

        /// <summary>
        /// Removes the front step without aborting it; this suits steps that have already finished.
        /// </summary>
        public virtual void RemoveTopStep()
        {
            var step = loopSteps.FirstOrDefault();
            if (step != null)
                loopSteps.Remove(step);
        }
    }
}
