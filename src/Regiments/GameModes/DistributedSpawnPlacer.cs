/*
 * Sorts spawn zones by how far each reaches for one side, then splits a batch of platoon spawns
 * into per-zone groups, keeping support platoons off the front. The constructor builds one record
 * per zone with its own distribution radius, then derives front, mid and not-front zone lists.
 * Each list falls back to every zone when it is empty. SplitAndGetPCDs sorts spawns by display
 * type and hands each class to the inherited Split with the zones it may use. AntiAir placement
 * depends on where the general platoons landed first.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
    public class DistributedSpawnPlacer<T> : SpawnPlacerBase<T> where T : GameplayZoneBase {
        private List<SpawnPlacerZoneRecord<T>> midZones;
        private List<SpawnPlacerZoneRecord<T>> frontZones;
        private List<SpawnPlacerZoneRecord<T>> notFrontZones;
        private List<SpawnPlacerZoneRecord<T>> aaZonesWithGroups;
        private Vector3 orientPoint;

        /// <summary>
        /// Gives every zone the same radius by projecting the zones into a radius list of equal
        /// length.
        /// </summary>
        public DistributedSpawnPlacer(List<T> zones, eSides side, float distribRadius, Vector3 orientPoint) : this(zones, side, zones.Select(z => distribRadius).ToList(), orientPoint) { }

        /// <summary>
        /// distribRadii is indexed in step with zones, so it needs at least as many entries as
        /// there are zones.
        /// </summary>
        public DistributedSpawnPlacer(List<T> zones, eSides side, List<float> distribRadii, Vector3 orientPoint) {
            allZones = new List<SpawnPlacerZoneRecord<T>>();
            for (int i = 0; i < zones.Count; i++) {
                allZones.Add(new SpawnPlacerZoneRecord<T>(zones[i], distribRadii[i]));
            }

            // A zone with Far reach for the side counts as front; not-front takes every other
            // reach, Mid included.
            frontZones = allZones.Where(r => r.zone.core.GetReach(side) == eZoneReach.Far).ToList();
            midZones = allZones.Where(r => r.zone.core.GetReach(side) == eZoneReach.Mid).ToList();
            notFrontZones = allZones.Where(r => r.zone.core.GetReach(side) != eZoneReach.Far).ToList();
            // An empty category falls back to all zones, so each class of platoon still has zones
            // to split over.
            midZones = midZones.Count > 0 ? midZones : allZones;
            frontZones = frontZones.Count > 0 ? frontZones : allZones;
            notFrontZones = notFrontZones.Count > 0 ? notFrontZones : allZones;
            
            this.orientPoint = orientPoint;
        }

        public List<PCDGroup<T>> SplitAndGetPCDs(List<SpawnInstance> spawnRecs) {
            List<SpawnInstance> antiAirPlatoons = spawnRecs.Where(p => p.platoon.displayType == eDisplayType.SAM).ToList();
            List<SpawnInstance> aaPlatoons = spawnRecs.Where(p => p.platoon.displayType == eDisplayType.AntiAir).ToList();
            List<SpawnInstance> mortarPlatoons = spawnRecs.Where(p => p.platoon.displayType == eDisplayType.Mortar).ToList();
            List<SpawnInstance> artilleryPlatoons = spawnRecs.Where(p => p.platoon.displayType == eDisplayType.Artillery || p.platoon.displayType == eDisplayType.MLRS).ToList();

            // A copy of all spawns minus the four support classes; each Remove drops one matching
            // entry per listed spawn.
            List<SpawnInstance> otherPlatoons = spawnRecs.ToList();
            antiAirPlatoons.ForEach(p => otherPlatoons.Remove(p));
            aaPlatoons.ForEach(p => otherPlatoons.Remove(p));
            mortarPlatoons.ForEach(p => otherPlatoons.Remove(p));
            artilleryPlatoons.ForEach(p => otherPlatoons.Remove(p));

            List<PCDGroup<T>> pcdGroups = new List<PCDGroup<T>>();
            pcdGroups.AddRange(Split(otherPlatoons, allZones, orientPoint));
            // AntiAir platoons may use front zones only where a group from the general split
            // already sits, plus every mid zone. This line reads pcdGroups after the first Split,
            // so it must follow it. When front and mid both fell back to all zones, a zone can
            // appear twice.
            aaZonesWithGroups = frontZones.Where(z => pcdGroups.Exists(g => g.zone == z.zone)).ToList();
            aaZonesWithGroups.AddRange(midZones);
            pcdGroups.AddRange(Split(mortarPlatoons, midZones, orientPoint));
            pcdGroups.AddRange(Split(antiAirPlatoons, notFrontZones, orientPoint));
            pcdGroups.AddRange(Split(aaPlatoons, aaZonesWithGroups, orientPoint));
            pcdGroups.AddRange(Split(artilleryPlatoons, notFrontZones, orientPoint));
            // Groups that received no construction data are dropped before returning.
            pcdGroups.RemoveAll(pcd => pcd.pcds.Count == 0);
            return pcdGroups;
        }
    }
}
