/*
 * Sends a swarm to capture a zone. The constructor listens to the zone's move and disable events,
 * and either event aborts the mission. ApplyTo places a point of interest at the zone's position
 * and gives each roach an advance behaviour toward it. Completion needs both a visit and ownership
 * by the swarm's side. The visit is checked at the leader roach, or at the swarm position when
 * there is no leader. Each condition is latched once seen.
 */
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.Zones;
using UnityEngine;


namespace meldefen.Regiments.AI
{
    public class TakeZoneMission : MissionBase, IAIMission, IMoveTargetAIMission
    {
        string IAIMission.debugName { get { return "TakeZone"; } }
        
        public PointOfInterest POI { get; protected set; }
        public ZoneCore zone { get; protected set; }
        
        protected bool wasAborted = false;
        /// <summary>
        /// Both flags only ever switch from false to true, so a zone visited or owned once stays
        /// counted even if the swarm leaves or the zone is lost again.
        /// </summary>
        private bool visitedZone = false;
        private bool takenZone = false;


        // CONSTRUCTORS
        public TakeZoneMission(ZoneCore zone)
        {
            this.zone = zone;
            zone.ZoneMoved += OnZoneMoved;
            zone.ZoneDisabled += OnZoneMoved;
        }


        // SETTERS
        public virtual void ApplyTo(SwarmAI swarm)
        {
            taskedSwarm = swarm;
            // The point is built from the zone position at the moment of application. A later zone
            // move is handled by aborting, not by updating the point.
            POI = new PointOfInterest(zone.core.position, 10);

            SetBehaviours();
        }



        // STATUS
        public virtual bool isCompleted
        {
            get
            {
                if (wasAborted) { return true; }

                if (NullChecks.IsNull(zone)) { return true; }

                if (!visitedZone)
                {
                    if (NullChecks.isNull(taskedSwarm.roachLister.leaderRoach))
                    {
                        visitedZone = zone.queries.IsInside(taskedSwarm.position);
                    }
                    else {
                        visitedZone = zone.queries.IsInside(taskedSwarm.roachLister.leaderRoach.position);
                    }
                }

                if (!takenZone && NullChecks.isNotNull(taskedSwarm.skitter))
                {
                    takenZone = zone.allegiance.BelongsTo(taskedSwarm.skitter.side);
                }

                return takenZone && visitedZone;
            }
        }

        public Vector3 targetPos
        {
            get
            {
                if (NullChecks.isNotNull(zone))
                {
                    return zone.core.position;
                }

                return Vector3.zero;
            }
        }

        public float distToTargetPos
        {
            get
            {
                if (NullChecks.isNotNull(zone) && NullChecks.isNotNull(taskedSwarm))
                {
                    return zone.core.position.XZDistTo(taskedSwarm.position);
                }

                // With no zone or no swarm, the distance reads 0.
                return 0;
            }
        }








        // INTERNALS
        protected virtual void OnZoneMoved()
        {
            wasAborted = true;
            zone.core.ZoneMoved -= OnZoneMoved;
            zone.core.ZoneDisabled -= OnZoneMoved;
        }



        protected override RoachBehaviour MakeBehaviour(RoachAI roach)
        {
            return RoachBehaviourFactory.AdvanceLandBehaviour(roach, POI);
        }

    }

}
