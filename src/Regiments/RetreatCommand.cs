/*
 * Sends a platoon back to a retreat zone and never finishes on its own. OnStart switches the
 * platoon to Retreat mode and picks a destination: a random point in the closest retreat zone for
 * the platoon's commander, or else a computed fallback position. The move itself is issued after a
 * short timer, 1.25 for mechanized platoons and 0.75 for others. IsExecuted is always false, so
 * only an abort from the command stream ends it, and abort unhooks the timer callback.
 */
using UnityEngine;
using UnityEngine.AI;
using meldefen.Regiments.Zones;
using UnityEngine.UI;
using System;
using meldefen.Regiments.Navigation;
using meldefen.Regiments.Vision;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments
{
    public class RetreatCommand : Command, ITargetedCommand
    {
        protected Vector3 destinationPoint;

        public RetreatCommand(){}

        MBTimer moveDelayTimer;

        public override void OnStart()
        {
            platoon.mode.SwitchTo(ePltMode.Retreat);

            var nearestZone = ZoneManager.active.retreatZones.FindClosestZoneForCommander(platoon.commander, platoon.positionXZ);

            if (nearestZone == null)
                destinationPoint = GetBackupPos();
            else
                destinationPoint = nearestZone.core.queries.GetRandomPointInsideZone();

            // The handler is added after the destination is chosen, so MoveDelayElapsed always has
            // a destinationPoint to move to.
            moveDelayTimer = TimerManager.active.GetTimer(platoon.parameters.isMechanized ? 1.25f : 0.75f);
            moveDelayTimer.TimerElapsed += MoveDelayElapsed;
        }

        void MoveDelayElapsed()
        {
            // Unsubscribes itself first, so the move is issued only once.
            moveDelayTimer.TimerElapsed -= MoveDelayElapsed;

            if (NullChecks.IsNull(platoon)) return;

            MoveCommandParameters mcp = new MoveCommandParameters();
            // Every platoon except a helicopter retreats moving in reverse.
            mcp.isReverse = !platoon.parameters.isHelicopter;

            platoon.movement.MoveTo(destinationPoint, mcp);
        }

        public override void OnAbortExecution()
        {
            base.OnAbortExecution();
            // Unhooking the timer on abort keeps a delayed move from firing after the stream has
            // dropped the command.
            OnFinish();
        }

        public override void OnFinishExecution()
        {
            base.OnFinishExecution();
            // Reaching this line is treated as an error, since IsExecuted never reports
            // completion.
            throw new UnityException("Command Exception: Trying to finish the Retreat command");            
        }

        void OnFinish()
        {
            if(moveDelayTimer != null)
                moveDelayTimer.TimerElapsed -= MoveDelayElapsed;
        }

        public override void Execute(float deltaTime) 
        {
            isExecuting = true;
        }

        public override bool IsExecuted() => false;

        public override string Info()
        {
            return "Retreat to " + destinationPoint.ToString();
        }

        public Vector3 GetCurrentTarget() => destinationPoint;

        private Vector3 GetBackupPos()
        {
            // The navigation query type is Land when navType is Land, and Any otherwise.
            eNavQueryType navQType = platoon.parameters.navType == eMoveNavType.Land ? eNavQueryType.Land : eNavQueryType.Any;

            // Two candidates, each snapped to the navmesh within 200: a point 200 units behind the
            // platoon, and the nearest point of the play bounds to the platoon.
            bool foundAlongFwd = UNavMeshManager.active.TryGetPosition(platoon.position - platoon.forward * 200, out var alongFwd, 200, navQType);
            bool foundClosestPt = UNavMeshManager.active.TryGetPosition(MapInfo.GetPlayBounds().ClosestPoint(platoon.positionXZ), out var closestPt, 200, navQType);
            
            // When both candidates are found, the nearer one wins, with ties going to the point
            // behind. For example, 150 behind against 90 to the bounds picks the bounds point.
            // Finding neither throws.
            if (foundAlongFwd && foundClosestPt)
            {
                if (platoon.DistanceTo(alongFwd) <= platoon.DistanceTo(closestPt))
                    return alongFwd;               
                else 
                    return closestPt;
            }
            else if(foundAlongFwd)
                return alongFwd;
            else if(foundClosestPt)
                return closestPt;
            else
                throw new UnityException("Command Exception: Failed to find retreat position");
        }
    }
}
