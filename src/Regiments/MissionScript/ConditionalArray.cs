/*
 * Pairs a set of conditions with a set of actions: Activate switches the conditions on once,
 * IsConditionsMet polls them, and Execute runs the actions and marks the array Completed.
 */
using System;
using System.Collections.Generic;

namespace meldefen.Regiments.MissionScript
{
    public class ConditionalArray
    {
        private List<ICondition> conditions;
        private List<Action> actions;

        public eState state;
        public enum eState
        {
            Idle, Active, Completed
        }


        public ConditionalArray(List<Action> actions)
        {
            state = eState.Idle;

            this.actions = actions ?? throw new ArgumentNullException(nameof(actions));
            conditions = new List<ICondition>();
        }

        public ConditionalArray(List<ICondition> conditions, List<Action> actions)
        {
            state = eState.Idle;

            this.conditions = conditions ?? throw new ArgumentNullException(nameof(conditions));
            this.actions = actions ?? throw new ArgumentNullException(nameof(actions));
        }

        /// <summary>
        /// Only an Idle array activates its conditions, so a second call does nothing.
        /// </summary>
        public void Activate()
        {
            if (state != eState.Idle)
                return;

            conditions.ForEach(c => c.Activate());
            state = eState.Active;
        }

        /// <summary>
        /// Checks neither state nor conditions, and each call invokes every action again.
        /// </summary>
        public void Execute()
        {
            actions.ForEach(a => a.Invoke());
            state = eState.Completed;
        }

        public bool IsConditionsMet()
        {
            // An array built without conditions counts as met at once.
            if (conditions.Count == 0)
                return true;

            return conditions.TrueForAll(c => c.isMet);
        }
    }
}
