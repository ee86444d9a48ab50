/*
 * Base for mission-script steps. It tracks a step's state, collects actions, and tests a condition
 * list with AND or OR logic chosen per step. Activate only moves the state to Active, and the
 * state setter is protected, so later states are set from inside the class hierarchy. The actions
 * list is not created here, so it must be assigned before actions are added.
 */
using System;
using System.Collections.Generic;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.MissionScript {
    public abstract class StepBase : IStep {
        public enum eConditionOp {And, Or }
        public enum eState {Idle, Active, Executed, Completed }

        public string name { get; protected set; }
        public eState state { get; protected set; }
        public bool isComplete => state == eState.Completed;
        
        protected List<Action> actions;
        public eConditionOp conditionsOp = eConditionOp.And;

        public void Activate() {
            state = eState.Active;
        }

        public void AddAction(Action action) {
            actions.Add(action);
        }

        public void AddActions(List<Action> actions) {
            this.actions.AddRange(actions);
        }

        /// <summary>
        /// An empty list counts as met under either operator; otherwise And needs every condition
        /// and Or needs at least one.
        /// </summary>
        protected bool IsConditionsMet(List<ICondition> conditionList) {
            if (conditionList.Count == 0) return true;

            switch (conditionsOp) {
                case eConditionOp.And:
                    return conditionList.TrueForAll(c => c.isMet);
                case eConditionOp.Or:
                    return conditionList.Exists(c => c.isMet);
            }

            return false;
        }

        public abstract void OnDestroy();
    }
}
