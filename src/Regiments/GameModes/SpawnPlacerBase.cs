/*
 * SpawnPlacerZoneRecord pairs a zone with a placement radius and rejects a null zone.
 * SpawnPlacerBase spreads spawn instances over zones and turns them into platoon construction
 * data. Split first assigns spawns to shuffled zone groups in round-robin order. For each group,
 * GetGroupPositionalData picks a centre, a facing toward orientPoint and a line formation. For
 * each platoon, Split takes a slot from the formation, jitters it, turns it slightly outward, and
 * moves it to a cover point. GetPCD then snaps the point to land on the nav mesh, pushing
 * artillery and AA back first, and fills in the construction data. GetPCD throws if no land
 * position is found. Subclasses override the positional step to place groups differently.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Formations;
using meldefen.Math3d;
using meldefen.Mapping;
using meldefen.Regiments.Navigation;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.UserActions;
using meldefen.Regiments.Zones;
using UnityEngine;
using Random = UnityEngine.Random;
using Math = System.Math;

namespace meldefen.Regiments.GameModes
{
    public class SpawnPlacerZoneRecord<T>
        where T : GameplayZoneBase
    {
        public T zone;
        public float radius;

        public SpawnPlacerZoneRecord(T zone, float radius)
        {
            this.zone = zone ?? throw new ArgumentNullException(nameof(zone));
            this.radius = radius;
        }
    }

    public abstract class SpawnPlacerBase<T> 
        where T : GameplayZoneBase
    {
        protected List<SpawnPlacerZoneRecord<T>> allZones;

        protected virtual List<PCDGroup<T>> Split(List<SpawnInstance> spawnRecs, List<SpawnPlacerZoneRecord<T>> zones, Vector3 orientPoint)
        {
            var defGroups = SplitIntoGroups(zones, spawnRecs);
            var res = new List<PCDGroup<T>>();

            for (int j = 0; j < defGroups.Count; j++)
            {
                var group = defGroups[j];

                var pcds = new List<PlatoonConstructionData>();

                GetGroupPositionalData(group, orientPoint, out var groupCenter, out var groupRot, out var formation);

                for (int i = 0; i < group.spawnRecords.Count; i++)
                {
                    // Each formation slot is jittered by 1 to 5 units.
                    var platPos = formation.GetPoint(i).position.RandomizeCircular(1, 5);
                    // The rotation turns 20–33% of the way from the group facing toward the
                    // direction from the group centre to this platoon, so outer platoons angle
                    // slightly outward.
                    var rot = Quaternion.Lerp(groupRot, WPUtils.LookRotation(platPos - groupCenter), Random.Range(.2f, .33f));
                    // The cover manager picks a point near the slot, using a search size of 1.2
                    // times the zone radius.
                    var pos = CoverManager.active.GetSmartPoint(groupCenter, groupRot, platPos, group.zoneRecord.radius * 1.2f);

                    var pcd = GetPCD(pos, rot, group.spawnRecords[i]);
                    pcds.Add(pcd);
                }

                res.Add(new PCDGroup<T>(group.zoneRecord.zone, pcds));
            }

            return res;
        }

        protected virtual void GetGroupPositionalData(Group group, Vector3 orientPoint, out Vector3 groupCenter, out Quaternion groupRot, out IFormationShape formation)
        {
            var zoneRadius = group.zoneRecord.radius;
            // With a zone radius of 300, the centre lands within 120 units of the zone position.
            groupCenter = group.zoneRecord.zone.core.position.RandomizeCircular(zoneRadius / 2.5f);
            formation = new LineFormation(group.spawnRecords.Count);

            groupRot = WPUtils.LookRotation(orientPoint - groupCenter);
            var forward = groupRot * Vector3.forward;

            // The centre is pushed toward orientPoint by a random 25 up to the larger of 75 and
            // radius / 3. For a radius of 300 that is 25–100 units.
            groupCenter = groupCenter + forward * Random.Range(25, Mathf.Max(75, zoneRadius / 3));
            formation.SetFormationOrigin(groupCenter, groupRot, Vector3.one * zoneRadius * 1.2f);
        }

        protected virtual List<Group> SplitIntoGroups(List<SpawnPlacerZoneRecord<T>> zones, List<SpawnInstance> defPlts)
        {
            var defGroups = new List<Group>();
            // When either list is empty, no groups are returned.
            if (zones.IsNullOrEmpty() || defPlts.IsNullOrEmpty())
                return defGroups;

            // One group is made per zone, taken from a copy of the zone list.
            zones.ToList().ForEach(zone => defGroups.Add(new Group(zone)));
            zones.Shuffle();
            // Shuffling the groups varies which zones receive the extra platoons when the counts
            // do not divide evenly.
            defGroups.Shuffle();

            for (var i = 0; i < defPlts.Count; i++)
            {
                // Assignment is round robin: 7 platoons over 3 groups gives 3, 2 and 2.
                var instanceGroupId = i % defGroups.Count;
                defGroups[instanceGroupId].spawnRecords.Add(defPlts[i]);
            }

            // Groups with no platoons, which happens when there are fewer platoons than zones, are
            // removed.
            defGroups.RemoveAll(g => g.spawnRecords.Count == 0);

            return defGroups;
        }

        protected virtual PlatoonConstructionData GetPCD(Vector3 pos, Quaternion rot, SpawnInstance spawnRec)
        {
            // Artillery and AA are moved 150–350 units backward relative to the facing before
            // snapping.
            var backOffSphereOffset = (spawnRec.platoon.isArtillery || spawnRec.platoon.isAA)
                ? rot * Vector3.back * Random.Range(150, 350)
                : Vector3.zero;

            // The position must snap to land on the nav mesh within 450 units. Otherwise an
            // exception stops the whole split.
            if (!UNavMeshManager.active.TryGetPosition(pos + backOffSphereOffset, out var samplePos, 450, eNavQueryType.Land))
            {
                throw new UnityException($"SpawnPlacerException: Failed to get position for {spawnRec.platoon} at {pos + backOffSphereOffset}");
            }

            var pcd = new PlatoonConstructionData(spawnRec.platoon, samplePos, rot);
            // Every placed platoon starts with prepared trenches.
            pcd.trenchState = eTrenchState.Prepared;

            if (spawnRec.overrideMaxUnitCount)
            {
                // The spawn's own unit cap is used only when the override flag is set.
                pcd.maxUnitCount.value = spawnRec.maxUnitCount;
            }

            if (spawnRec.platoon.isMechanized)
            {
                // Mechanized platoons start in Special mode.
                pcd.pltMode = ePltMode.Special;
            }

            return pcd;
        }



        /// <summary>
        /// A group pairs one zone record with the spawns assigned to it.
        /// </summary>
        protected class Group
        {
            public SpawnPlacerZoneRecord<T> zoneRecord;
            public List<SpawnInstance> spawnRecords;

            public Group(SpawnPlacerZoneRecord<T> zoneRecord)
            {
                this.zoneRecord = zoneRecord;
                spawnRecords = new List<SpawnInstance>();
            }
        }
    }
}
