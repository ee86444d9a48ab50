/*
 * Flies a carrying platoon to an open navmesh spot near it and unloads there. OnStart looks up the
 * carry module and issues a move to the landing spot. Execute starts unloading once the platoon is
 * within 20 units of the spot. The command ends when no spot was found, when there is no carry
 * module, when the platoon retreats, or when the module reports Unloaded.
 */
using meldefen.Regiments.Navigation;
using meldefen.Regiments.Platoons.Modules;
using UnityEngine;

namespace meldefen.Regiments
{
    public class UnloadCommand : Command
    {
        private PlatoonCarryModule carryModule;
        private bool failedToFindLandingSpot;
        private Vector3 landingSpot;
        private bool isUnloading;

        public UnloadCommand() {}

        public override void OnStart()
        {
            carryModule = platoon.GetComponent<PlatoonCarryModule>();
            // Searches up to 400 units around the platoon for an open spot. On failure the flag
            // makes IsExecuted finish the command on the next check, and no move is issued.
            if (!UNavMeshManager.active.TryGetPosition(platoon.position, out landingSpot, 400, eNavQueryType.OnlyOpen))
            {
                failedToFindLandingSpot = true;
                return;
            }

            MoveCommandParameters mcp = new MoveCommandParameters();

            platoon.movement.MoveTo(landingSpot, mcp);
        }

        public override void Execute(float deltaTime)
        {
            isExecuting = true;
            // The completion check runs first, so unloading is never started after the command has
            // already ended.
            if (IsExecuted()) return;

            // isUnloading makes StartUnloading run only once, even though Execute is called every
            // frame.
            if(!isUnloading && platoon.DistanceTo(landingSpot) <= 20) //don't let the transport leave till it performs a somewhat graceful maneuver
            {
                carryModule.StartUnloading();
                isUnloading = true;
            }
        }

        public override void OnAbortExecution()
        {
            base.OnAbortExecution();
            // An abort cancels any unloading in progress, but only when a carry module was found.
            if (NullChecks.IsNotNull(carryModule))
                carryModule.AbortUnloading();
        }

        public override bool IsExecuted()
        {
            if (failedToFindLandingSpot)
                return true;
            if (NullChecks.IsNull(carryModule))
                return true;
            if (platoon.isRetreating)
                return true;
            return carryModule.state == PlatoonCarryModule.eState.Unloaded;
        }

        public override string Info()
        {
            return "Unload";
        }
    }
}
