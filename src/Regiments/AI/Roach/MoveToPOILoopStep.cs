/*
 * Moves a roach's platoon to a point of interest. The step ends when the command finishes or
 * aborts, or earlier when OnUpdate finds the platoon within the point's range or already beyond it
 * on the way to the next point.
 */
using System;
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.UserActions.Move;

namespace meldefen.Regiments.AI.Roach
{
    /// <summary>
    /// Issues a move order, and with an optional second point, finishes the step once past the poi.
    /// </summary>
    public class MoveToPOILoopStep : AbstractCommandLoopStep, ILoopStep
    {
        private RoachAI emittingRoach;
        PointOfInterest targetPOI;
        PointOfInterest nextPOI;

        public MoveToPOILoopStep(RoachAI emittingRoach, PointOfInterest targetPOI, PointOfInterest nextPOI,
            bool isFastMove)
        {
            MoveOrder order = new MoveOrder();
            // Fast moves go straight at the point; others use terrain-aware pathfinding.
            MoveCommandParameters para = new MoveCommandParameters
            {
                pfMode = isFastMove ? ePathfindingMode.Direct : ePathfindingMode.TerrainAware
            };
            order.Init(emittingRoach.platoon, targetPOI.tracker.position, false, para);

            this.emittingRoach = emittingRoach;
            this.targetPOI = targetPOI;
            this.nextPOI = nextPOI;
            this.issuedCmd = order.Issue()[0];
            this.issuedCmd.FinishedExecution += OnCommandFinish;
            this.issuedCmd.AbortedExecution += OnCommandFinish;
        }

        /// <summary>
        /// Past means the roach-to-target direction points against the target-to-next direction:
        /// with target at (0,0,0), next at (10,0,0) and roach at (5,0,0), the dot product is -1, so
        /// the roach counts as past.
        /// </summary>
        private bool IsPastTarget(RoachAI emittingRoach, PointOfInterest targetPOI, PointOfInterest nextPOI)
        {
            UnityEngine.Vector3 rDir = UnityEngine.Vector3.Normalize(targetPOI.tracker.position - emittingRoach.position);
            UnityEngine.Vector3 nDir = UnityEngine.Vector3.Normalize(nextPOI.tracker.position - targetPOI.tracker.position);
            float dot = UnityEngine.Vector3.Dot(rDir, nDir);
            return dot < 0;
        }

        public void OnUpdate()
        {
            // Without a next point, only the range check can end the step early.
            if ((nextPOI != null && IsPastTarget(emittingRoach, targetPOI, nextPOI)) ||
                targetPOI.ranger.IsInRange(emittingRoach.position.XZDistTo(targetPOI.tracker.position)))
                this.OnCommandFinish();
        }

        public virtual void OnDrawGizmos()
        {
        }
    }
}
