using System;
using meldefen.Regiments.Dismounts;
using meldefen.Regiments.Platoons.Damage;
using meldefen.Regiments.Units;

namespace meldefen.Regiments.Platoons
{
    /// <summary>
    /// Relays gameplay events for one platoon to its local subscribers and, for spawn, removal,
    /// unit and boid events, to the static PlatoonEvents hooks.
    /// </summary>
    public class PlatoonEventsController : PlatoonBaseClass
    {
        // Map events, call each time a particular gameplay event happens, triggers global static events and local too.

        // The action that this platoon was retreated
        public event Action<PlatoonCore> Retreated;
        // The action that this platoon was damaged, delivers total damage, kills, injured troops
        public event Action<DamageData> Damaged;
        // The action that the boid linked to this platoon died
        public event Action BoidDied;
        // The action that this platoon was teleported
        public event Action Teleported;
        // The action that some commanders assigned command on this platoon to this platoon
        public event Action<Command> CommandReceived;
        // The action that a command started execution
        public event Action<Command> CommandExecutionStart;
        // The action that a command finished execution
        public event Action<Command> CommandExecutionFinish;
        // An action that is called when all commands are cleared
        public event Action CommandsCleared;

        /// <summary>
        /// Plain public delegates rather than events, so any holder may assign or invoke them
        /// directly.
        /// </summary>
        public Action<ePltMode> ModeChangeStarted;
        public Action<ePltMode> ModeChanged;

        /// <summary>
        /// Drops all local subscribers when the component is disabled so stale listeners are not
        /// called later. The three command execution and clear events are not reset here.
        /// </summary>
        private void OnDisable()
        {
            ModeChangeStarted = null;
            ModeChanged = null;
            
            Retreated = null;
            Damaged = null;
            BoidDied = null;
            Teleported = null;

            CommandReceived = null;
        }

        public void OnCoreSpawned() { PlatoonEvents.PlatoonCoreSpawned?.Invoke(platoon); }
        public void OnFullSpawned() { PlatoonEvents.PlatoonFullSpawned?.Invoke(platoon); }
        public void OnPlatoonRemoved(PlatoonDeathEventData pded) { PlatoonEvents.PlatoonRemoved?.Invoke(platoon, pded); }
        public void OnDamage(DamageData dmgData) { Damaged?.Invoke(dmgData); }
        public void OnUnitAdded(UnitCore unit) { PlatoonEvents.UnitAdded?.Invoke(unit); }
        public void OnUnitRemoved(UnitCore unit, UnitDeathEventData uded = null) { PlatoonEvents.UnitRemoved?.Invoke(unit, uded); }

        public void OnModeChangeStarted(ePltMode mode) { ModeChangeStarted?.Invoke(mode); }
        public void OnModeChange(ePltMode mode) { ModeChanged?.Invoke(mode); }
        public void OnRetreat() { Retreated?.Invoke(platoon); }
        public void OnTeleported() { Teleported?.Invoke(); }
        public void OnCommandReceived(Command command) { CommandReceived?.Invoke(command); }
        public void OnCommandExecutionStart(Command command) { CommandExecutionStart?.Invoke(command); }
        public void OnCommandExecutionFinish(Command command) { CommandExecutionFinish?.Invoke(command); }
        public void OnCommandsCleared() { CommandsCleared?.Invoke(); }

        /// <summary>
        /// A service removal still reaches the global BoidRemoved hook with its flag, but does not
        /// raise the local BoidDied event.
        /// </summary>
        public void OnBoidDied(BoidCore boid, bool isServiceRemoval)
        {
            if (!isServiceRemoval) BoidDied?.Invoke();
            PlatoonEvents.BoidRemoved?.Invoke(platoon, boid, isServiceRemoval);
        }

        public void OnBoidAdded(BoidCore boid)
        {
            PlatoonEvents.BoidAdded?.Invoke(platoon, boid);
        }
    }
}
