/*
 * Keeps one record per objective zone of the active ZoneManager and keeps that list in step
 * through zone added and removed events. The events are subscribed in OnStart and dropped in
 * OnFinish. Each planning pass first clears swarms that are gone or have no mission out of the
 * records. It then sends every free combat swarm to hold whichever zone has the fewest assigned
 * swarms, and finally hands out support missions. Spawn suggestions choose the spawn zone nearest
 * that same least-reinforced objective.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.Zones;
using MoreLinq;
using UnityEngine;
using UnityEngine.AI;

namespace meldefen.Regiments.AI {
	
	[CreateAssetMenu(menuName = "AI/DefensiveMissionPlanner")]
	public class DefensiveMissionPlanner : CommonMissionPlanner {
		protected List<PlannerZoneRecord<ObjectiveZone>> objZoneRecords;	
		protected ZoneList<ObjectiveZone> sourceList => ZoneManager.active.objZones;
		
		/// Note: Requires Having ZoneManager in the scene 
        public override void OnStart() {
	        // OnStart must run before OnPlanMissions, since objZoneRecords stays null until here.
	        objZoneRecords = new List<PlannerZoneRecord<ObjectiveZone>>();
	        
	        foreach (var objZone in sourceList) {
		        objZoneRecords.Add(new PlannerZoneRecord<ObjectiveZone>(objZone, skitter.side));
	        }
	        
	        sourceList.ZoneAdded += ObjZoneAddedHandler;
	        sourceList.ZoneRemoved += ObjZoneRemovedHandler;
        }
        
        public override void OnFinish() {
	        sourceList.ZoneAdded -= ObjZoneAddedHandler;
	        sourceList.ZoneRemoved -= ObjZoneRemovedHandler;
        }

        protected virtual void ObjZoneAddedHandler(ObjectiveZone objZone) {
	        objZoneRecords.ExclAdd(new PlannerZoneRecord<ObjectiveZone>(objZone, skitter.side));
        }
        
        protected virtual void ObjZoneRemovedHandler(ObjectiveZone objZone) {
	        // Drops every record for that zone, along with its assigned swarm list.
	        objZoneRecords.RemoveAll(r => r.zone == objZone);
        }

        public override bool TrySuggestSpawnZone(IEnumerable<SpawnZone> spawnZones, out SpawnZone bestSpawnZone) {
	        bestSpawnZone = null;
	        
	        var leastReinforcedZone = GetLeastReinforcedZone();

	        if (leastReinforcedZone == null) return false;
	        // Fails when there is no objective or no spawn zone, leaving bestSpawnZone null.
	        if (spawnZones.Count() == 0) return false;

	        var zonePos = leastReinforcedZone.zone.core.position;
	        
	        bestSpawnZone = spawnZones.MinBy(sz => sz.core.queries.GetDistanceTo(zonePos));
	        return true;
        }

        public override void OnPlanMissions() {
	        // With no objectives the whole pass is skipped, support missions included.
	        if (objZoneRecords.Count == 0) return;
	        
	        UpdateRecords();

	        EmitObjectiveMissions();
	        EmitAAASupportMissions();
	        EmitHQSupportMissions();
	        EmitArtySupportMissions();
	        EmitHeloSupportMissions();
        }

        private void UpdateRecords() {
	        foreach (var record in objZoneRecords) {
		        // Pruning keeps the assignment counts limited to live swarms that still have a
		        // mission, which GetLeastReinforcedZone depends on.
		        record.assignedSwarms.RemoveAll(s => s.IsNull() || !s.hasMission);
	        }
        }

        private void EmitObjectiveMissions() {
	        var combSwarms = freeSwarms.Where(s => s.swarmType == eSwarmType.Combat);
            	        
	        foreach (var combSwarm in combSwarms) {
	        	// The least-reinforced zone is looked up again for every swarm because each
	        	// assignment raises a count. For example, with zones at 0 and 1 swarms, the first
	        	// swarm goes to the empty zone, and both zones then tie at 1.
	        	var leastReinforcedZone = GetLeastReinforcedZone();
	        	if (leastReinforcedZone == null) return;

	        	var mission = new HoldObjectiveMission(leastReinforcedZone.zone);
	        	combSwarm.SetMission(mission);

	        	leastReinforcedZone.assignedSwarms.Add(combSwarm);
	        }		        
        }
		
        private PlannerZoneRecord<ObjectiveZone> GetLeastReinforcedZone() {
	        if (objZoneRecords.Count == 0) return null;
	        return objZoneRecords.MinBy(r => r.assignedSwarms.Count);
        }
	}
}
