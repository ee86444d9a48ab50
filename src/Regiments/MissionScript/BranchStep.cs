/*
 * Runs one branching scripted step. On the first update while Active it invokes every action and
 * activates the conditions of every branch, then moves to Executed. On each later update it takes
 * the first branch, in the order added, whose conditions are all met. Taking a branch activates
 * that branch's next step if it has one, unsubscribes from the update manager and marks the step
 * Completed. The constructor subscribes at once, but nothing happens until the state leaves Idle.
 */
using System;
using System.Collections.Generic;

namespace meldefen.Regiments.MissionScript
{
    public class BranchStep : StepBase, IStep
    {
        /// <summary>
        /// Branches are checked in the order they were added, so when two are met on the same
        /// update, the one added first wins.
        /// </summary>
        private List<AdvanceBranch> branches;

        public BranchStep(string name)
        {
            this.name = name;
            state = eState.Idle;

            actions = new List<Action>();
            branches = new List<AdvanceBranch>();

            MBUpdateManager.active.Subscribe(UpdateHandler);

        }

        public override void OnDestroy()
        {
            // UpdateHandler unsubscribes on completion, so only an unfinished step unsubscribes
            // here.
            if (state != eState.Completed)
                MBUpdateManager.active.Unsubscribe(UpdateHandler);

            // Tears down every branch's conditions, whether or not the step finished.
            this.branches.ForEach(b =>
            {
                b.advanceConditions.ForEach(c => c.OnDestroy());
            });
        }

        public void AddBranch(List<ICondition> advanceConditions, 
            IStep nextStep = null)
        {
            var branch = new AdvanceBranch(advanceConditions, nextStep);
            this.branches.Add(branch);
        }

        private class AdvanceBranch
        {
            public List<ICondition> advanceConditions { get; protected set; }
            public IStep nextStep { get; protected set; }


            /// <summary>
            /// The conditions are required and a null throws. The next step may be null: taking
            /// such a branch ends the chain.
            /// </summary>
            public AdvanceBranch(List<ICondition> advanceConditions,
                IStep nextStep)
            {
                this.advanceConditions = advanceConditions ?? 
                    throw new ArgumentNullException(nameof(advanceConditions));

                this.nextStep = nextStep;
            }
        }

        private void UpdateHandler()
        {
            if (state == eState.Idle ||
                state == eState.Completed)
                return;

            if (state == eState.Active)
            {
                actions.ForEach(a => a.Invoke());

                branches.ForEach(b =>
                {
                    b.advanceConditions.ForEach(c => c.Activate());
                });

                state = eState.Executed;
            }
            else
            if (state == eState.Executed)
            {
                var branch = branches.Find(br =>
                    IsConditionsMet(br.advanceConditions));

                // With no branches, the step completes on its first Executed update and activates
                // nothing.
                if (branches.Count == 0 || branch != null)
                {
                    MBUpdateManager.active.Unsubscribe(UpdateHandler);

                    if (branch != null && branch.nextStep != null)
                        branch.nextStep.Activate();

                    state = eState.Completed;
                }
            }
        }
    }
}
