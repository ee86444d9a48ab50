/*
 * This spawn placer places defender groups beside objective zones rather than at their centres.
 * The constructor keeps records for every zone, but only zones at Far or Mid reach for the given
 * side are used for splitting. SplitAndGetPCDs passes the spawns through the base class's split,
 * which calls the override below for each group. The override tries two positions to the left and
 * right of the direction toward orientPoint. It picks one by comparing summed distances to the
 * flank zones and snaps it to land on the nav mesh. If neither position is usable, it falls back
 * to the base placement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Formations;
using meldefen.Math3d;
using meldefen.Mapping;
using meldefen.Regiments.Navigation;
using meldefen.Regiments.UserActions;
using meldefen.Regiments.Zones;
using UnityEngine;
using Random = UnityEngine.Random;
using Math = System.Math;

namespace meldefen.Regiments.GameModes
{
    public class FlankPositionsSpawnPlacer<T> : SpawnPlacerBase<T>
        where T : GameplayZoneBase
    {
        private List<SpawnPlacerZoneRecord<T>> zoneRecords;
        private Vector3 orientPoint;
        private FloatRange flankDefPlacementOffset;

        public FlankPositionsSpawnPlacer(List<T> zones, eSides side, float distribRadius, FloatRange flankDefPlacementOffset, Vector3 orientPoint)
        {
            allZones = zones.Select(z => new SpawnPlacerZoneRecord<T>(z, distribRadius)).ToList();
            this.flankDefPlacementOffset = flankDefPlacementOffset;
            // Near-reach zones are left out, so spawns go only to Far and Mid zones for this side.
            var flankDefZones = zones.Where(z => z.core.GetReach(side) == eZoneReach.Far || z.core.GetReach(side) == eZoneReach.Mid).ToList();
            zoneRecords = flankDefZones.Select(z => new SpawnPlacerZoneRecord<T>(z, distribRadius)).ToList();
            this.orientPoint = orientPoint;
        }

        public List<PCDGroup<T>> SplitAndGetPCDs(List<SpawnInstance> spawnRecs)
        {
            var res = new List<PCDGroup<T>>();
            res.AddRange(Split(spawnRecs, zoneRecords, orientPoint));
            // Drops groups that ended up with no platoon construction data.
            res.RemoveAll(pcd => pcd.pcds.Count == 0);

            return res;
        }

        protected override void GetGroupPositionalData(Group group, Vector3 orientPoint, out Vector3 groupCenter, out Quaternion groupRot, out IFormationShape formation)
        {
            var zoneRadius = group.zoneRecord.radius;
            // The starting centre is the zone position jittered by up to radius / 2.5.
            groupCenter = group.zoneRecord.zone.core.position.RandomizeCircular(zoneRadius / 2.5f);

            // Each candidate lies to one side of the line toward orientPoint, at the zone radius
            // plus a random flank offset. For example, a radius of 200 and an offset of 50 gives a
            // point 250 units out.
            var leftPos = groupCenter + Queries.GetNormOrtoLeft(orientPoint - groupCenter) * (zoneRadius + flankDefPlacementOffset.randomValue);
            var rightPos = groupCenter + Queries.GetNormOrtoRight(orientPoint - groupCenter) * (zoneRadius + flankDefPlacementOffset.randomValue);
            // Each candidate is snapped to land on the nav mesh, searching within the larger of
            // the zone radius and 400.
            var leftValid = UNavMeshManager.active.TryGetPosition(leftPos, out var leftPosRay, Mathf.Max(zoneRadius, 400), eNavQueryType.Land);
            var rightValid = UNavMeshManager.active.TryGetPosition(rightPos, out var rightPosRay, Mathf.Max(zoneRadius, 400), eNavQueryType.Land);

            // These are sums, not averages: the XZ distance from every flank zone centre to the
            // left candidate, and then to the right one.
            var enemyPotentialPositionsAvgDist = zoneRecords.Sum(z => z.zone.core.position.XZDistTo(leftPos));
            var allyPotentialPositionsAvgDist = zoneRecords.Sum(z => z.zone.core.position.XZDistTo(rightPos));
            // True when the left candidate is farther from the flank zones in total than the right
            // candidate.
            var oppStands = enemyPotentialPositionsAvgDist > allyPotentialPositionsAvgDist;

            formation = new LineFormation(group.spawnRecords.Count);
            // If the left side wins but its snap failed, the right side is still tried before
            // falling back to the base placement.
            if (oppStands && leftValid)
            {
                groupCenter = leftPosRay;
                groupRot = WPUtils.LookRotation(orientPoint - groupCenter);
                // The line formation faces orientPoint and is sized to 1.2 times the zone radius.
                formation.SetFormationOrigin(groupCenter, groupRot, Vector3.one * zoneRadius * 1.2f);
            }
            else if (rightValid)
            {
                groupCenter = rightPosRay;
                groupRot = WPUtils.LookRotation(orientPoint - groupCenter);
                formation.SetFormationOrigin(groupCenter, groupRot, Vector3.one * zoneRadius * 1.2f);
            }
            else
            {
                base.GetGroupPositionalData(group, orientPoint, out groupCenter, out groupRot, out formation);
            }
        }
    }
}
