/*
 * Moves a swarm to a world position. The constructor turns the point into a point of interest
 * through a land navigation query, and each roach gets the factory's land-advance behaviour toward
 * it. Arrival is judged on the leader roach alone. The target position and the swarm's distance
 * are exposed for IMoveTargetAIMission callers.
 */
using UnityEngine;

using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Swarm;

namespace meldefen.Regiments.AI
{
    public class MoveToPositionMission : MissionBase, IAIMission, IMoveTargetAIMission
    {
        string IAIMission.debugName { get => "MoveTo"; }

        public PointOfInterest POI { get; protected set; }

        public MoveToPositionMission(Vector3 position)
        {
            this.POI = SwarmPathfinding.POIForPoint(position, eNavQueryType.Land);
        }

        public void ApplyTo(SwarmAI swarm)
        {
            taskedSwarm = swarm;
            SetBehaviours();
        }

        public bool isCompleted
        {
            get
            {
                // A missing swarm or leader counts as finished, so the mission ends rather than
                // waiting on a swarm with no leader to measure.
                if (taskedSwarm.isNull() || taskedSwarm.roachLister.leaderRoach.isNull())
                {
                    return true;
                }
                float dist = taskedSwarm.roachLister.leaderRoach.position.XZDistTo(POI.tracker.position);
                // The POI's own ranger decides which distance counts as arrived; this class sets
                // no radius itself.
                return POI.ranger.IsInRange(dist);
            }
        }

        public Vector3 targetPos
        {
            get
            {
                if (!POI.isNull())
                {
                    return POI.tracker.position;
                }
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
            return RoachBehaviourFactory.AdvanceLandBehaviour(roach, POI);
        }
    }
}
