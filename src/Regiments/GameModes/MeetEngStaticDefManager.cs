/*
 * Spawns entrenched AI defenders and battlefield damage at match start. Setup spawns each side's
 * defenders, then scatters wrecks and craters around every objective point. Defenders are grouped
 * per point: three platoons at each objective candidate and two at each of the side's own spawn
 * points. Each group is placed on the far side of its point from the enemy spawns and faces toward
 * them. Each group is formed into a combat swarm and given a static defence mission.
 */
using meldefen.Mapping;
using meldefen.Mapping.GPPoints;
using meldefen.Mapping.PropAreaConstruction;
using meldefen.Math3d;
using meldefen.Regiments.AI;
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.Navigation;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.Zones;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class MeetEngStaticDefManager : MonoBehaviour
    {
        private MeetEngInitNexus nexus;
        private MeetEngPA meetEngPA;

        public void Setup(MeetEngInitNexus nexus, MeetEngPA meetEngPA, SkitterAI blueDef, SkitterAI redDef, SpawnList blueSL, SpawnList redSL)
        {
            this.nexus = nexus;
            this.meetEngPA = meetEngPA;

            SpawnDefenders(blueDef, blueSL);
            SpawnDefenders(redDef, redSL);

            SpawnMapDamage();
        }

        private void SpawnDefenders(SkitterAI skitter, SpawnList spawnList)
        {
            // The enemy is the other side's spawn zones; the centre of mass of their positions
            // sets the direction every defender group faces.
            var spawnZones = skitter.side == eSides.Blue ? nexus.zoneManager.redSpawns : nexus.zoneManager.blueSpawns;
            var enySpawnCOM = Queries.GetCenterOfMass(spawnZones.Select(z => z.core.position));

            SpawnDefenders(skitter, spawnList, enySpawnCOM, meetEngPA.objectives.points, 3);

            // The own spawn points follow the zone manager's swap. When swapped, blue's spawn
            // zones came from the red point set, so blue's defenders go there too.
            if (!nexus.zoneManager.swappedSpawns)
            {
                if (skitter.side == eSides.Blue)
                {
                    SpawnDefenders(skitter, spawnList, enySpawnCOM, meetEngPA.blueSpawns.points, 2);
                }
                else
                {
                    SpawnDefenders(skitter, spawnList, enySpawnCOM, meetEngPA.redSpawns.points, 2);
                }
            }
            else
            {
                if (skitter.side == eSides.Blue)
                {
                    SpawnDefenders(skitter, spawnList, enySpawnCOM, meetEngPA.redSpawns.points, 2);
                }
                else
                {
                    SpawnDefenders(skitter, spawnList, enySpawnCOM, meetEngPA.blueSpawns.points, 2);
                }
            }
        }

        /// <summary>
        /// Points with a NoMeetEngPreplacement hint among their children get no defenders.
        /// </summary>
        private void SpawnDefenders(SkitterAI skitter, SpawnList spawnList, Vector3 enySpawnCOM, List<GPMapPoint> objPoints, int count)
        {
            foreach (var point in objPoints)
            {
                var hints = point.GetComponentsInChildren<SkirmishZoneHintComponent>().ToList();
                if (!hints.Exists(h => h.hint == SkirmishZoneHintComponent.eSkirmishZoneHint.NoMeetEngPreplacement))
                {
                    var roachAIs = new List<RoachAI>();

                    for (int i = 0; i < count; i++)
                    {
                        var dir = Vector3.Normalize(enySpawnCOM - point.worldPos);
                        var rot = WPUtils.HorizontalLookAt(dir);
                        // The offset is the point radius clamped to 380–480. For example, radius
                        // 200 gives 380 and radius 600 gives 480.
                        var offset = Mathf.Clamp(point.radius, 380, 480);
                        var spwnPos = point.worldPos - dir * offset;
                        var hpos = spwnPos;
                        // The first platoon keeps the base spot; the second and third are shifted
                        // 200 to the right and left of the facing direction.
                        if (i == 1) { hpos += Vector3Extensions.OrtoRight(dir) * 200; }
                        else if (i == 2) { hpos += Vector3Extensions.OrtoLeft(dir) * 200; }
                        hpos = CoverManager.active.GetSmartPoint(spwnPos, rot, hpos, 350);
                        
                        var roach = SpawnRoach(skitter, spawnList.GetRandomRecord(), hpos, rot);
                        roachAIs.Add(roach);
                    }

                    var swarm = skitter.swarmLister.FormSwarm(eSwarmType.Combat, roachAIs);
                    AssignMission(swarm);
                }
            }
        }

        protected virtual void AssignMission(SwarmAI swarm)
        {
            var mission = new StaticDefMission(true);
            swarm.SetMission(mission);
        }

        /// <summary>
        /// Builds platoon data at the given pose, optionally overriding the unit count from the
        /// record, in prepared trenches with disableCapPoints set. It spawns the platoon through
        /// the commander's platoon factory and returns its RoachAI.
        /// </summary>
        public RoachAI SpawnRoach(SkitterAI skitter, SpawnArticle spawnRecord, Vector3 pos, Quaternion rot)
        {
            var ctorData = new PlatoonConstructionData(spawnRecord.platoon, pos, rot);
            if (spawnRecord.overrideMaxUnitCount)
            {
                ctorData.unitCount.value = spawnRecord.maxUnitCount;
            }
            ctorData.trenchState = eTrenchState.Prepared;
            ctorData.disableCapPoints = true;

            var platoon = skitter.commander.platoonFactory.SpawnPlatoon(ctorData);
            return platoon.GetComponent<RoachAI>();
        }

        /// <summary>
        /// Integer Random.Range excludes its upper bound, so each objective point gets 0–5 wreck
        /// attempts and 4–11 craters.
        /// </summary>
        private void SpawnMapDamage()
        {
            var points = meetEngPA.objectives.points;
            var mapDamagesGO = StructMarkerManager.GetGO(eStructureMarkers.DetachedEffects, false);
            foreach (var p in points)
            {
                int wrecks = UnityEngine.Random.Range(0, 6);
                int craterCount = UnityEngine.Random.Range(4, 12);
                MapDamageValues mdv = new MapDamageValues(1, 1, 1, 1);
                for (int i = 0; i < wrecks; i++)
                {
                    var wp = nexus.parameters.wreckParams.GetRandom();
                    Vector3 spawnPos;
                    
                    // A wreck is placed only if the navmesh yields a land position within 100 of a
                    // random spot in the point. A failed attempt is skipped, not retried, so a
                    // point may end up with fewer wrecks.
                    bool success = UNavMeshManager.active.TryGetPosition(p.rndWorldPos, out spawnPos, 100, eNavQueryType.Land);
                    if (success)
                    {
                        Vector3 alignedPos = MapHeightQueries.GetAlignedPosition(spawnPos, out var info);
                        // Tilts the wreck to the ground normal, then gives it a random horizontal
                        // heading.
                        var rot = Quaternion.FromToRotation(Vector3.up, info.normal) * WPUtils.RandomHorizontalRotation();
                        WreckSite.GenerateWreck(wp.visualRig, wp.camoParams, alignedPos, rot);
                        MapDamageManager.active.ApplyMapDamage(alignedPos, new MapDamageData(mdv, UnityEngine.Random.Range(6, 15)));

                        var fx = nexus.parameters.wreckEffects.GetRandom();
                        fx.Instantiate(alignedPos, fx.gameObject.transform.rotation, mapDamagesGO.transform);
                    }
                }

                for (int i = 0; i < craterCount; i++)
                {
                    var pos = p.rndWorldPos;
                    // Craters apply map damage at random spots in the point, with a value drawn
                    // from 9–17.
                    MapDamageManager.active.ApplyMapDamage(pos, new MapDamageData(mdv, UnityEngine.Random.Range(9, 18)));
                }
            }
        }
    }
}
