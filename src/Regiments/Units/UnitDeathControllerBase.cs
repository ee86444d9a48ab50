/*
 * Base for the per-archetype death handling. Each controller listens to the global unit-removed
 * event and reacts only when its own unit is removed. It then snaps the unit's transform,
 * optionally lets the subclass build a dead instance, and releases the visual instance to the pool
 * before destroying the unit object.
 */
using meldefen.Regiments.Units.Rigging;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Platoons.Modules;
using UnityEngine;

namespace meldefen.Regiments.Units {
    public abstract class UnitDeathControllerBase : UnitBaseClass {
        /// <summary>
        /// Both rigs are read from the platoon's parameters on every access rather than cached.
        /// </summary>
        protected UnitVisualRigBase visualRig => platoon.parameters.unitParameters.visualRig;
        protected UnitDeathRig deathRig => platoon.parameters.unitParameters.deathRig;
        
        protected void Start() {
            // Subscribed in Start and OnEnable and removed in OnDisable, so a disabled controller stops
            // reacting to removals.
            PlatoonEvents.UnitRemoved -= UnitRemovedHandler;
            // Removing before adding keeps the handler attached only once when both OnEnable and
            // Start run on first activation.
            PlatoonEvents.UnitRemoved += UnitRemovedHandler;
        }

        protected void OnEnable() {
            PlatoonEvents.UnitRemoved -= UnitRemovedHandler;
            PlatoonEvents.UnitRemoved += UnitRemovedHandler;
        }

        protected void OnDisable() {
            PlatoonEvents.UnitRemoved -= UnitRemovedHandler;
        }
        
        protected virtual void UnitRemovedHandler(UnitCore unit, UnitDeathEventData uded) {
            // The event fires for every removed unit, so this filters to the controller's own
            // unit. Null event data means a silent death with no dead instance.
            if(NullChecks.isNotNull(this.unit) && NullChecks.isNotNull(unit) && this.unit == unit)
                Die(uded is null);
        }
        
        protected virtual void Die(bool silent) {
            // The transform and cached values are brought up to date first, so the dead instance
            // is built at the unit's last position.
            unit.movement.UpdateTransform(true);
            unit.CacheValues();
            if(!silent)
                MakeDeadInstance();
            
            // The visual instance is released and the unit object destroyed after
            // MakeDeadInstance, so the subclass can still read the live hierarchy.
            PoolsManager.ReleaseInstance(unit.visTemplateInstance);
            Destroy(unit.gameObject);
        }

        protected abstract void MakeDeadInstance();
    }
}
