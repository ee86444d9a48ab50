/*
 * Pairs a zone with the planner's side and the swarms sent to it. Reach and ownership are read
 * live from the zone core on each access, so they follow capture changes without any refresh.
 */
using System.Collections.Generic;
using UnityEngine;

using meldefen.Regiments.Zones;
using meldefen.Regiments.AI.Swarm;

namespace meldefen.Regiments.AI
{
    public class PlannerZoneRecord<T> where T : GameplayZoneBase
    {
        public T zone { get; private set; }
        /// <summary>
        /// Starts empty; planners add a swarm when assigning it a mission and remove it when that
        /// mission finishes.
        /// </summary>
        public List<SwarmAI> assignedSwarms;
        private eSides plannerSide;

        public eZoneReach reach { get => zone.core.GetReach(plannerSide); }

        public bool belongsToAI { get => zone.core.allegiance.BelongsTo(plannerSide); }

        public PlannerZoneRecord(T zone, eSides plannerSide)
        {
            this.zone = zone;
            this.assignedSwarms = new List<SwarmAI>();
            this.plannerSide = plannerSide;
        }
    }
}
