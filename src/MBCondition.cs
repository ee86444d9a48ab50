/*
 * Polls a boolean check on every tick of MBUpdateManager.active and raises the subscribed handlers
 * when the check returns true. Construction registers the poll, but nothing is checked until
 * Activate. MBCondition fires once and then tears itself down; RecurringMBCondition fires on every
 * tick the check holds and keeps running until Destroy is called.
 */
using System;
using UnityEngine;

namespace meldefen
{
    public class MBCondition : ICondition
    {
        public bool isMet { get; protected set; }
        protected bool targetState;
        protected Func<bool> conditionCheck;
        protected bool isActive;

        protected event Action ConditionMet;

        public MBCondition(Func<bool> conditionCheck)
        {
            isMet = false;
            isActive = false;

            this.conditionCheck = conditionCheck;
            targetState = true;
            
            MBUpdateManager.active.Subscribe(UpdateHandler);
        }
        public virtual void Activate()
        {
            isActive = true;
        }
        public virtual void OnDestroy()
        {
            Destroy();
        }
        public void Subscribe(Action handler)
        {
            ConditionMet += handler;
        }
        protected virtual void UpdateHandler()
        {
            if (!isActive) 
                return;

            if (conditionCheck() == targetState)
            {
                OnConditionMet();
                // Runs after OnConditionMet because Destroy clears the handler list; handlers
                // subscribed later never run.
                Destroy();
            }
        }
        public virtual void Destroy()
        {
            isActive = false;
            ConditionMet = null;
            MBUpdateManager.active.Unsubscribe(UpdateHandler);
        }
        protected virtual void OnConditionMet()
        {
            isMet = true;
            ConditionMet?.Invoke();
        }
    }

    public class RecurringMBCondition : MBCondition, ICondition
    {
        public RecurringMBCondition(Func<bool> conditionCheck) : base(conditionCheck) {}

        protected override void UpdateHandler()
        {
            if (!isActive) 
                return;

            // There is no Destroy here, so while the check stays true the handlers run again on
            // the next tick.
            if (conditionCheck() == targetState)
            {
                OnConditionMet();
            }
        }
    }
}
