/*
 * Holds an aircraft's per-unit events and two static hooks shared by all aircraft, with On*
 * methods that other controllers call to raise them. OnDied raises the local Died event before the
 * global AirUnitRemoved. OnEvacReached raises AirUnitRemoved first, with null data, so listeners
 * can tell an evacuation from a death.
 */
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Platoons;
using System;

namespace meldefen.Regiments.Aircraft
{
    public class AirUnitEvents : AirUnitBaseClass
    {
        /* Global */
        public static Action<AirUnitCore> AirUnitSpawned;
        /// <summary>
        /// These are plain static delegates rather than events, so every aircraft raises them and
        /// any code may subscribe to or reassign them.
        /// </summary>
        public static Action<AirUnitCore, AirUnitDeathEventData> AirUnitRemoved;
        /* */

        public event Action Died;
        public event Action TargetApproached, AttackCompleted;
        public event Action EvacReached;
        public event Action EvacApproaching;
        
        public event Action Suppressed;
        public event Action Panicked;

        public void OnSpawned()
        {
            AirUnitSpawned?.Invoke(core);
        }
        public void OnDied(AirUnitDeathEventData aded)
        {
            Died?.Invoke();
            AirUnitRemoved?.Invoke(core, aded);
        }
        public void OnTargetApproached()
        {
            TargetApproached?.Invoke();
        }
        public void OnAttackCompleted()
        {
            AttackCompleted?.Invoke();
        }
        public void OnEvacApproaching()
        {
            EvacApproaching?.Invoke();
        }
        public void OnEvacReached()
        {
            AirUnitRemoved?.Invoke(core, null);
            EvacReached?.Invoke();
        }
        public void OnSuppressed()
        {
            Suppressed?.Invoke();
        }
        public void OnPanicked()
        {
            Panicked?.Invoke();
        }
    }

    public class AirUnitDeathEventData
    {
        public AirUnitCore loss;
        /// <summary>
        /// Null for area damage, where only the calling commander is known.
        /// </summary>
        public PlatoonCore killer;
        public Commander killingCmdr;
        public AirUnitDeathEventData(AirUnitCore loss, PlatoonCore killer, Commander killingCmdr)
        {
            this.loss = loss;
            this.killer = killer;
            this.killingCmdr = killingCmdr;
        }
    }
}
