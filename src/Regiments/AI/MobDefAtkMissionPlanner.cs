#if UNITY_EDITOR
using MoreLinq;
#endif

using System;
using System.Collections.Generic;
using System.Linq;

using meldefen.Regiments.GameModes;
using meldefen.Regiments.Zones;


using meldefen.Regiments.AI.Swarm;
using UnityEngine;

namespace meldefen.Regiments.AI
{
    [CreateAssetMenu(menuName = "AI/MobDefAtkMissionPlanner")]
    public class MobDefAtkMissionPlanner : CommonMissionPlanner
    {
        protected List<PlannerZoneRecord<EvacZone>> evacZoneRecords;

        protected ZoneList<EvacZone> sourceList
        {
            get => MobDefGMZoneManager.active.evacZones;
        }

        public override void OnStart()
        {
            evacZoneRecords = new List<PlannerZoneRecord<EvacZone>>();
            foreach (var objZone in sourceList)
            {
                evacZoneRecords.Add(new PlannerZoneRecord<EvacZone>(objZone, skitter.side));
            }
            sourceList.ZoneAdded += ObjZoneAddedHandler;
            sourceList.ZoneRemoved += ObjZoneRemovedHandler;
        }

        public override void OnFinish()
        {
            if (MobDefGMZoneManager.active.isNull())
                return;

            sourceList.ZoneAdded -= ObjZoneAddedHandler;
            sourceList.ZoneRemoved -= ObjZoneRemovedHandler;
        }

        protected virtual void ObjZoneAddedHandler(EvacZone objZone)
        {
            evacZoneRecords.ExclAdd(new PlannerZoneRecord<EvacZone>(objZone, skitter.side));
        }

        protected virtual void ObjZoneRemovedHandler(EvacZone objZone)
        {
            evacZoneRecords.RemoveAll(r => r.zone == objZone);
        }

        public override bool TrySuggestSpawnZone(IEnumerable<SpawnZone> spawnZones, out SpawnZone bestSpawnZone)
        {
            bestSpawnZone = null;
            return false;
        }

        public override void OnPlanMissions()
        {
            if (evacZoneRecords.Count == 0)
                return;
            EmitCaptureMissions();
            EmitAAASupportMissions();
            EmitHQSupportMissions();
            EmitArtySupportMissions();
            EmitHeloSupportMissions();
        }

        protected virtual void EmitCaptureMissions()
        {
            if (evacZoneRecords.Count == 0)
                return;
            var sources = freeSwarms.Where(s => s.swarmType == eSwarmType.Combat);
            foreach (var swarm in sources)
            {
                var recordToTake = SelectRandomZone(evacZoneRecords);
                if (recordToTake != null)
                {
                    var mission = new TakeZoneMission(recordToTake.zone.core);
                    mission.OnMissionFinished += MissionFinishedHandler;
                    swarm.SetMission(mission);
                    recordToTake.assignedSwarms.Add(swarm);
                }
            }
        }

        private void MissionFinishedHandler(SwarmAI swarm)
        {
            evacZoneRecords.ForEach(r => r.assignedSwarms.Remove(swarm));
        }

        private PlannerZoneRecord<EvacZone> SelectRandomZone(IEnumerable<PlannerZoneRecord<EvacZone>> records)
        {
            if (records.Count() == 0)
                return null;
            return records.Where(z => z.zone.state == EvacZone.eCapZoneState.Active || z.zone.state == EvacZone.eCapZoneState.Enabled).GetRandom();
        }
    }
}
