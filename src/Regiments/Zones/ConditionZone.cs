/*
 * Raises Triggered and Stopped when a delegate evaluated on the zone core changes between true and
 * false, checking once per scene update.
 */
using System;
using UnityEngine;

namespace meldefen.Regiments.Zones
{
    public class ConditionZone : GameplayZoneBase
    {
        public ConditionDelegate TriggerCondition;
        protected bool ConditionSatisfied;
        
        public event Action<ConditionZone> Triggered;
        public event Action<ConditionZone> Stopped;

        /// <summary>
        /// This needs the core to be active as well, so an inactive core reads as not triggered
        /// even if the last evaluation was true.
        /// </summary>
        public bool isTriggered => core.isActive && ConditionSatisfied;

        protected override void SceneUpdate() {
            TriggerUpdate();
        }
        
        /// <summary>
        /// The delegate is invoked only while the core is active and a condition is set. Each event
        /// fires once per change and is not repeated while the result stays the same. Deactivating
        /// the core does not fire Stopped.
        /// </summary>
        protected virtual void TriggerUpdate() {
            if(TriggerCondition == null) return;
            if(!core.isActive) return;
            if (isTriggered) {
                if(!TriggerCondition.Invoke(core)) {
                    OnStopped();
                }
            }
            else {
                if (TriggerCondition.Invoke(core)) {
                    OnTriggered();
                }
            }
        }
         
        protected virtual void OnTriggered() {
            ConditionSatisfied = true;
            Triggered?.Invoke(this);
        }
        
        protected virtual void OnStopped() {
            ConditionSatisfied = false;
            Stopped?.Invoke(this);
        }
        

    }
}
