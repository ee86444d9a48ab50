/*
 * Runs one linear scripted step. On the first update while Active it invokes the actions and
 * activates the advance conditions. In Executed it polls those conditions on each update until
 * IsConditionsMet holds, then activates the next step if one is set, unsubscribes and becomes
 * Completed. The constructor subscribes to the update manager, and Init fills the step before it
 * is activated.
 */
using System;
using System.Collections.Generic;

namespace meldefen.Regiments.MissionScript
{
    public class ChainStep : StepBase, IStep
    {
        private List<ICondition> advanceConditions;

        private IStep nextStep;

        #region initialization

        public ChainStep(string name)
        {
            this.name = name;
            state = eState.Idle;

            actions = new List<Action>();
            advanceConditions = new List<ICondition>();

            MBUpdateManager.active.Subscribe(UpdateHandler);

            this.nextStep = null;
        }

        /// <summary>
        /// Appends to the lists made in the constructor, so a second Init keeps the earlier actions
        /// and conditions but replaces the next step; a null list throws from AddRange.
        /// </summary>
        public void Init(
            List<Action> actionEvents,
            List<ICondition> conditions,
            IStep nextStep = null)
        {
            this.actions.AddRange(actionEvents);
            this.advanceConditions.AddRange(conditions);

            this.nextStep = nextStep;
        }

        public override void OnDestroy()
        {
            // UpdateHandler unsubscribes on completion, so only an unfinished step unsubscribes
            // here.
            if (state != eState.Completed)
                MBUpdateManager.active.Unsubscribe(UpdateHandler);

            this.advanceConditions.ForEach(c => c.OnDestroy());
        }

        #endregion

        #region functional

        private void UpdateHandler()
        {
            if (state == eState.Idle ||
                state == eState.Completed)
                return;

            if (state == eState.Active)
            {
                actions.ForEach(a => a.Invoke());
                advanceConditions.ForEach(c => c.Activate());

                state = eState.Executed;
            }
            else
            if (state == eState.Executed &&
                IsConditionsMet(advanceConditions))
            {
                MBUpdateManager.active.Unsubscribe(UpdateHandler);

                if (nextStep != null)
                    nextStep.Activate();

                state = eState.Completed;
            }
        }

        /// <summary>
        /// A condition added after the step has Executed is activated at once. Otherwise it is
        /// activated with the rest on the step's first update.
        /// </summary>
        public void AddAdvanceCondition(ICondition mbCondition)
        {
            this.advanceConditions.Add(mbCondition);

            if (state == eState.Executed)
                mbCondition.Activate();
        }

        #endregion
    }
}
