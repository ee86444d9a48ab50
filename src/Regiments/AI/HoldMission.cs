/*
 * Sends a swarm to a point of interest and keeps it there through the factory's move-and-hold
 * behaviour. It also exposes the target position and the swarm's distance to it for
 * IMoveTargetAIMission callers. The objective and zone missions build on it, supplying their own
 * POI and completion test.
 */
using UnityEngine;

using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Swarm;

namespace meldefen.Regiments.AI
{
    public class HoldMission : MissionBase, IAIMission, IMoveTargetAIMission
    {
        string IAIMission.debugName { get => "HoldPos"; }

        public PointOfInterest POI { get; protected set; }
        protected bool wasAborted;

        public HoldMission(PointOfInterest POI)
        {
            this.POI = POI;
        }

        public virtual void ApplyTo(SwarmAI swarm)
        {
            taskedSwarm = swarm;
            SetBehaviours();
        }

        public virtual bool isCompleted
        {
            // Holding has no end state of its own: completion follows wasAborted alone, a flag the
            // subclasses also test first.
            get => wasAborted;
        }

        public Vector3 targetPos
        {
            get
            {
                if (!POI.isNull())
                {
                    return POI.tracker.position;
                }
                // A missing POI yields the origin.
                return Vector3.zero;
            }
        }

        public float distToTargetPos
        {
            get
            {
                if (!POI.isNull() && !taskedSwarm.isNull())
                {
                    return POI.tracker.position.XZDistTo(taskedSwarm.position);
                }
                // Zero is returned when either the POI or the tasked swarm is missing.
                return 0f;
            }
        }

        protected override RoachBehaviour MakeBehaviour(RoachAI roach)
        {
            return RoachBehaviourFactory.MoveAndHoldBehaviour(roach, POI);
        }
    }
}
