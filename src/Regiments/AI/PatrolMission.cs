/*
 * Patrol mission for a swarm: the given route points are turned into land points of interest when
 * the mission is built, and each roach of the tasked swarm gets a land-move behaviour over that
 * list. The mission counts as done once the swarm or its leader roach is gone.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Swarm;
using meldefen.Mapping.GPPoints;
using UnityEngine;


namespace meldefen.Regiments.AI
{
    

    public class PatrolMission : MissionBase, IAIMission
    {
        string IAIMission.debugName { get { return "Patrol"; } }

        public List<PointOfInterest> POIs { get; protected set; }


        // CONSTRUCTORS
        public PatrolMission(MultiplePointArray mpa)
        {
            // Each point's rndWorldPos is read only here, at construction, so the patrol route
            // stays fixed for the life of the mission.
            var vecs = mpa.points.Select(p => p.rndWorldPos).ToList();
            POIs = vecs.Select(p => SwarmPathfinding.POIForPoint(p, eNavQueryType.Land)).ToList();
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
                if (NullChecks.isNull(taskedSwarm) || NullChecks.isNull(taskedSwarm.roachLister.leaderRoach))
                {
                    return true;
                }
                return false;
            }
        }




        // EXECUTION
        protected override RoachBehaviour MakeBehaviour(RoachAI roach)
        {
            return RoachBehaviourFactory.MoveLandBehaviour(roach, POIs, true);
        }

    }
}
