/*
 * Sends each free combat swarm either to attack or to reinforce, using the objective zone records
 * inherited from the offensive planner. A swarm first draws at random from the closest zones fit
 * for taking and gets a take mission. Only when none exist does it draw at random from the five
 * zones fit for holding with the highest reinforcement rating and get a hold mission. Each
 * assignment is added to the zone record's swarm list, which lowers that zone's rating for the
 * swarms handled after it in the same pass.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.AI {

	[CreateAssetMenu(menuName = "AI/CounterAttackMissionPlanner")]	
	public class CounterAttackMissionPlanner : OffensiveMissionPlanner {
	
		protected override void EmitObjectiveMissions() {
			// If we have no points to defend or attack, do nothing			
			if (objZoneRecords.Count == 0) return;

			var combatSwarms = freeSwarms.Where(s => s.swarmType == eSwarmType.Combat);

			int objZoneRecordsNotBelongingToAI = objZoneRecords.Where(r => !r.belongsToAI).Count();

			foreach (var combatSwarm in combatSwarms) {
				// The candidate lists are rebuilt for every swarm, so assignments made earlier in
				// the loop are already counted.
				var closestZones = SelectClosestZones(combatSwarm, objZoneRecords.Where(z => IsFitForTaking(z)), ClosestZonesToConsiderForAttack);
				var reinforcementsZones = SelectReinforcementsZones(combatSwarm, objZoneRecords.Where(z => IsFitForHolding(z)), 5).ToList(); 
				
				// Safeguard against inner error
				if (closestZones.Count == 0 && reinforcementsZones.Count == 0) continue;
				
				if (closestZones.Count > 0) {					
					var closestZoneRecord = closestZones.GetRandom();					

					// Once a take mission is set, continue skips the reinforcement branch for this
					// swarm.
					if (closestZoneRecord != null) {
						var mission = new TakeObjectiveMission(closestZoneRecord.zone);				
						mission.OnMissionFinished += MissionFinishedHandler;
						combatSwarm.SetMission(mission);
						closestZoneRecord.assignedSwarms.Add(combatSwarm);
						continue;
					}
				}
				
				if (reinforcementsZones.Count > 0) {
					var targetZone = reinforcementsZones.GetRandom();
					
					if (targetZone != null) {
						var mission = new HoldObjectiveMission(targetZone.zone);				
						mission.OnMissionFinished += MissionFinishedHandler;
						combatSwarm.SetMission(mission);						
						targetZone.assignedSwarms.Add(combatSwarm);
					}
				}
			}
		}
		
		/// <summary>
		/// Returns at most maxCount records, highest rating first. OrderByDescending is stable, so
		/// equally rated zones keep their record order.
		/// </summary>
		protected virtual List<PlannerZoneRecord<ObjectiveZone>> SelectReinforcementsZones(SwarmAI swarm, IEnumerable<PlannerZoneRecord<ObjectiveZone>> records, int maxCount) {
			if (records.Count() == 0) return new List<PlannerZoneRecord<ObjectiveZone>>(); 
			
			var zonesSorted = records.OrderByDescending(r => ReinfRating(r)).ToList();
			return zonesSorted.Take(Mathf.Min(maxCount, zonesSorted.Count)).ToList();
		}

		/// <summary>
		/// Base priority comes from reach: Far 2, Mid 1, Natural and Undefined 0.5, and any other
		/// value 0. Each assigned swarm subtracts 0.15. For example, a Far zone with 2 swarms rates
		/// 2 − 0.3 = 1.7, still above an empty Mid zone at 1. With 7 swarms the Far zone drops to
		/// 0.95 and falls below it.
		/// </summary>
		protected float ReinfRating(PlannerZoneRecord<ObjectiveZone> record) {
			float zonePriority = 0f;
			switch (record.reach) {
				case eZoneReach.Far: zonePriority = 2f; break;
				case eZoneReach.Mid: zonePriority = 1f; break;
				case eZoneReach.Natural: zonePriority = 0.5f; break;
				case eZoneReach.Undefined: zonePriority = 0.5f; break;
			}		
			
			// The more swarms are attacking the zone, the less reinforcements it needs
			float assignedSwarmsPriority = record.assignedSwarms.Count * 0.15f;
			
			return zonePriority - assignedSwarmsPriority;
		}
	}
}
