#if UNITY_EDITOR
#endif
using MoreLinq;

using System;
using System.Collections.Generic;
using System.Linq;

using meldefen.Regiments.GameModes;
using meldefen.Regiments.Zones;


using meldefen.Regiments.AI.Swarm;
using UnityEngine;

namespace meldefen.Regiments.AI
{
    [CreateAssetMenu(menuName = "AI/OffensiveMissionPlanner")]
    public class OffensiveMissionPlanner : CommonMissionPlanner
    {
        public int ClosestZonesToConsiderForAttack = 1;
        protected List<PlannerZoneRecord<ObjectiveZone>> objZoneRecords;

        protected ZoneList<ObjectiveZone> sourceList
        {
            get => ZoneManager.active.objZones;
        }

        public override void OnStart()
        {
            objZoneRecords = new List<PlannerZoneRecord<ObjectiveZone>>();
            foreach (var objZone in sourceList)
            {
                objZoneRecords.Add(new PlannerZoneRecord<ObjectiveZone>(objZone, skitter.side));
            }
            sourceList.ZoneAdded += ObjZoneAddedHandler;
            sourceList.ZoneRemoved += ObjZoneRemovedHandler;
        }

        public override void OnFinish()
        {
            sourceList.ZoneAdded -= ObjZoneAddedHandler;
            sourceList.ZoneRemoved -= ObjZoneRemovedHandler;
        }

        protected virtual void ObjZoneAddedHandler(ObjectiveZone objZone)
        {
            objZoneRecords.ExclAdd(new PlannerZoneRecord<ObjectiveZone>(objZone, skitter.side));
        }

        protected virtual void ObjZoneRemovedHandler(ObjectiveZone objZone)
        {
            objZoneRecords.RemoveAll(r => r.zone == objZone);
        }

        public override bool TrySuggestSpawnZone(IEnumerable<SpawnZone> spawnZones, out SpawnZone bestSpawnZone)
        {
            bestSpawnZone = null;
            if (objZoneRecords.Count(z => IsFitForTaking(z)) == 0)
            {
                return false;
            }

            if (spawnZones.Count() == 0)
            {
                return false;
            }

            var closestRecord = objZoneRecords.First(z => IsFitForTaking(z));
            var pos = closestRecord.zone.core.position;
            bestSpawnZone = spawnZones.MinBy(sz => sz.core.queries.GetDistanceTo(pos));
            return true;
        }

        public override void OnPlanMissions()
        {
            if (objZoneRecords.Count == 0)
                return;
            EmitObjectiveMissions();
            EmitAAASupportMissions();
            EmitHQSupportMissions();
            EmitArtySupportMissions();
            EmitHeloSupportMissions();
        }

        protected virtual void EmitObjectiveMissions()
        {
            if (objZoneRecords.Count == 0)
                return;
            var sources = freeSwarms.Where(s => s.swarmType == eSwarmType.Combat);
            foreach (var swarm in sources)
            {
                var closestZones = SelectClosestZones(swarm, objZoneRecords.Where(z => IsFitForTaking(z)), ClosestZonesToConsiderForAttack);
                if (closestZones.Count == 0)
                {
                    continue;
                }
                var recordToTake = closestZones.GetRandom();
                if (recordToTake != null)
                {
                    var mission = new TakeObjectiveMission(recordToTake.zone);
                    mission.OnMissionFinished += MissionFinishedHandler;
                    swarm.SetMission(mission);
                    recordToTake.assignedSwarms.Add(swarm);
                }
            }
            if (objZoneRecords.Count(z => IsFitForTaking(z)) > 0)
                return;
            foreach (var swarm in sources)
            {
                var recordToHold = objZoneRecords.Where(z => IsFitForHolding(z)).GetRandom();
                if (recordToHold != null)
                {
                    var mission = new HoldObjectiveMission(recordToHold.zone);
                    mission.OnMissionFinished += MissionFinishedHandler;
                    swarm.SetMission(mission);
                    recordToHold.assignedSwarms.Add(swarm);
                }
            }
        }

        protected void MissionFinishedHandler(SwarmAI swarm)
        {
            objZoneRecords.ForEach(r => r.assignedSwarms.Remove(swarm));
        }

        protected virtual List<PlannerZoneRecord<ObjectiveZone>> SelectClosestZones(SwarmAI swarm, IEnumerable<PlannerZoneRecord<ObjectiveZone>> records, int maxCount)
        {
            if (records.Count() == 0)
                return new List<PlannerZoneRecord<ObjectiveZone>>();
            float maxDist = records.Max(p => p.zone.core.position.DistTo(swarm.centerOfMass));
            var sortedRecords = records.OrderBy(r => ComplexProxRating(r, swarm, maxDist)).ToList();
            return sortedRecords.Take(Mathf.Min(maxCount, sortedRecords.Count)).ToList();
        }

        protected float ComplexProxRating(PlannerZoneRecord<ObjectiveZone> record, SwarmAI swarm, float maxDist)
        {
            var distRating = record.zone.core.queries.GetDistanceTo(swarm.centerOfMass) / maxDist;
            var swarmPresenseRating = record.assignedSwarms.Count * 0.15f;
            return distRating - swarmPresenseRating;
        }

        protected virtual bool IsFitForTaking(PlannerZoneRecord<ObjectiveZone> record)
        {
            if (record.zone.isTreatedAsAIUncappable)
                return false;
            if (record.belongsToAI)
                return false;
            if (record.zone.IsCapturableBy(skitter.side) == false)
                return false;
            return true;
        }

        protected virtual bool IsFitForHolding(PlannerZoneRecord<ObjectiveZone> record)
        {
            if (!record.belongsToAI)
                return false;
            return (record.reach == eZoneReach.Far || record.reach == eZoneReach.Mid);
        }
    }
}
