/*
 * Spawns garrison and token forces for one side at the start of a ProcOp phase.
 * SpawnInitialStaticForces filters garrison zones through CheckForGarrisonValidity and buys one
 * force for all of them from a shared budget. A distributed placer splits that force across the
 * zones, and each zone's platoons are grouped into one combat swarm with a defence or patrol
 * mission. SpawnNodeTokenForces instead places one random platoon on every eligible owned node,
 * each in its own swarm. The two protected virtual helpers turn placement data or preset zone
 * spawns into RoachAI lists.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.AI;
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.SaveStates;
using meldefen.Regiments.Zones;
using meldefen.Math3d;
using meldefen.Regiments.Platoons;
using MoreLinq;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public partial class ProcOpGarrisonSpawner 
    {
        ProcOpInitNexus nexus;
        ProcOpGameModeSetup gmSetup;
        ProcOpGMZoneManager zm;
        ProcOpStageParams stageDesc;

        public ProcOpGarrisonSpawner(ProcOpInitNexus nexus, ProcOpGameModeSetup gmSetup)
        {
            this.nexus = nexus;
            this.gmSetup = gmSetup;
            stageDesc = gmSetup.stageDesc;
            zm = nexus.zoneManager;
        }

        /// <summary>
        /// A zone without a node always passes. Otherwise the battlegroup must match the zone's
        /// override battlegroup, or the side's stage battlegroup when the zone has no override.
        /// Then the node must belong to the side unless unconnected spawns are allowed, and the
        /// zone must allow the side. Finally, spawn nodes pass, and border nodes pass when the
        /// border is allowed; any other border node is rejected.
        /// </summary>
        bool CheckForGarrisonValidity(OpGMZoneManagerBase.GarrisonZoneRecord garrZR,
            SkitterAI skitter, ProcOpGarrisonParameters bgParams, bool allowBorder)
        {
            var node = garrZR.node;

            if (node == null) return true;

            if (garrZR.garrZone.overrideStageGarrisonBG &&
                garrZR.garrZone.garrisonParams != bgParams)
            {
                return false;
            }

            var stageGarrisonBG = skitter.side == eSides.Blue ? stageDesc.BlueGarrisonBG : stageDesc.redGarrisonBG;
            if (!garrZR.garrZone.overrideStageGarrisonBG && stageGarrisonBG != bgParams)
            {
                return false;
            }

            var nRec = nexus.zoneManager.records.Find(r => r.node == node);

            return (garrZR.garrZone.allowUnconnectedSpawn || node.core.allegiance.BelongsTo(skitter.side))
                    && garrZR.garrZone.AllowedForSide(skitter.side)
                    && (nRec.isSpawn | allowBorder || !zm.IsBorderNode(nRec));
        }

        /// <summary>
        /// One pass with the side's stage garrison battlegroup; returns one record per zone that
        /// got at least one platoon.
        /// </summary>
        public List<ProcOpGarrisonManager.GarrisonRecord> SpawnInitialStaticForces(SkitterAI skitter,
            float garBudgetPerZone, bool allowBorder)
        {
            var output = new List<ProcOpGarrisonManager.GarrisonRecord>();
            var enemySpawns = skitter.side == eSides.Blue ? zm.redSpawnNodes : zm.blueSpawnNodes;
            var enemySpawnsCenter = enemySpawns.Select(z => z.node.core.position).GetCenterOfMass();
            var bgParams = skitter.side == eSides.Blue ? stageDesc.BlueGarrisonBG : stageDesc.redGarrisonBG;
            // A side with no stage garrison battlegroup gets an empty list and spawns nothing.
            if (bgParams == null) return output;

            var spawner = new Spawner(bgParams);
            var garrisonZones = zm.garrisonRecords
                .Where(nr => CheckForGarrisonValidity(nr, skitter, bgParams, allowBorder)).ToList();
            var garrisonZoneNodes = garrisonZones.Select(nr => nr.node).ToList();
            var radii = garrisonZones
                .Select(nr => nr.garrZone.overrideDefaultRadius ? nr.garrZone.placementRadius : 200f).ToList();
            var placer = new DistributedSpawnPlacer<NodeZone>(garrisonZoneNodes, skitter.side, radii, enemySpawnsCenter);
            // The budget scales with the number of distinct valid nodes, so zones that share a
            // node count once. For example, 150.4 per zone over 3 nodes gives RoundToInt(451.2) =
            // 451.
            int spawnBudget = Mathf.RoundToInt(garBudgetPerZone * garrisonZoneNodes.Distinct().Count());
            var spawnPCDForest = placer.SplitAndGetPCDs(spawner.AllocateForceUnderBudget(spawnBudget));

            var spawnedPlatoons = new List<PlatoonCore>();
            foreach (var garZoneRecord in garrisonZones)
            {
                var roachAIs = new List<RoachAI>();
                // Auto-spawned groups are matched to a zone by its node, and preset spawns are
                // added on top. A zone that ends with no platoons gets no swarm and no record.
                if (garZoneRecord.garrZone.useAutoSpawns)
                    foreach (var pcdg in spawnPCDForest.FindAll(g => g.zone == garZoneRecord.node))
                    {
                        var newRoachAIs = SpawnPCDGroup(skitter, spawner, pcdg);
                        spawnedPlatoons.AddRange(newRoachAIs.Select(r => r.platoon));
                        roachAIs.AddRange(newRoachAIs);
                    }
                if (garZoneRecord.garrZone.usePresetSpawns) roachAIs.AddRange(SpawnPresetPlts(garZoneRecord));
                if (roachAIs.Count == 0) continue;

                var garSwarm = skitter.swarmLister.FormSwarm(eSwarmType.Combat, roachAIs);
                if (garZoneRecord.garrZone.patrolMPA == null) garSwarm.SetMission(new StaticDefMission(true));
                else garSwarm.SetMission(new PatrolMission(garZoneRecord.garrZone.patrolMPA));

                var pltCores = garSwarm.roachLister.roaches.Select(r => r.platoon).ToList();
                var record = new ProcOpGarrisonManager.GarrisonRecord(skitter.side, bgParams, garZoneRecord, pltCores);
                // initBudget is the total price of the swarm's platoons, preset ones included.
                record.initBudget = pltCores.Sum(p => p.parameters.price);
                output.Add(record);
            }

            // Veterancy is assigned only to auto-spawned platoons, using the battlegroup's
            // percentages adjusted by the difficulty multiplier. Preset platoons are not in this
            // list.
            new VeterancyAssigner(bgParams.GetAdjVetPercentages(
                gmSetup.runParams.GetDifficultyMult(gmSetup.difficulty))).Assign(spawnedPlatoons, false);
            spawner.OnDestroy();
            return output;
        }

        public void SpawnNodeTokenForces(SkitterAI skitter, SpawnList spawnList)
        {
            eSides side = skitter.side;
            var enemySpawns = side == eSides.Blue ? nexus.zoneManager.redSpawnNodes
                : nexus.zoneManager.blueSpawnNodes;
            var enemySpawnZonesCM = Queries.GetCenterOfMass(enemySpawns.Select(z => z.node.core.position));
            bool isBorderAllowed = side == eSides.Blue ? stageDesc.allowBlueBorderGarrison
                : stageDesc.allowRedBorderGarrison;
            // An eligible node belongs to the side and is either a spawn node, a border node the
            // setting allows, or not a border node at all.
            var nRecs = nexus.zoneManager.records
                .Where(nr => nr.node.core.allegiance.BelongsTo(side)
                    && (nr.isSpawn | isBorderAllowed || !zm.IsBorderNode(nr))).ToList();
            foreach (var NR in nRecs)
            {
                var pos = NR.node.core.position.RandomizeCircular(100);
                var rot = WPUtils.LookRotation(enemySpawnZonesCM - pos);

                // Picks the linked neighbour with the smallest depth. If there is none, or this
                // node is not deeper than that neighbour, the platoon faces the nearest enemy
                // spawn node; otherwise it faces the neighbour. For example, a depth 3 node whose
                // shallowest neighbour has depth 2 faces that neighbour, while one whose neighbour
                // has depth 3 faces the enemy spawn.
                var inLinks = NR.links.IsNullOrEmpty() ? null : NR.links.MinBy(l => l.Other(NR).node.depth).Other(NR);
                if (inLinks == null || NR.node.depth <= inLinks.node.depth)
                {
                    rot = WPUtils.LookRotation(enemySpawns.MinBy(s => s.core.position.DistTo(NR.node.core.position)).core.position - pos);
                }
                else
                {
                    rot = WPUtils.LookRotation(inLinks.core.position - pos);
                }

                PlatoonParameters pParams;
                int size;
                pParams = spawnList.GetRandomPlatoon(out size);

                var pcd = new PlatoonConstructionData(pParams, pos, rot);
                // Token platoons start with trench state Prepared, and their unit count is capped
                // at the size returned by the spawn list. Mechanized platoons use the special
                // mode.
                pcd.trenchState = eTrenchState.Prepared;
                pcd.maxUnitCount.value = size;
                pcd.pltMode = pParams.isMechanized ? ePltMode.Special : ePltMode.Standard;

                var tokenAI = skitter.commander.platoonFactory.SpawnPlatoon(pcd).GetComponent<RoachAI>();
                var swm = skitter.swarmLister.FormSwarm(eSwarmType.Combat, tokenAI.AsList());
                var mission = new StaticDefMission(true);
                swm.SetMission(mission);
            }
        }

        protected virtual List<RoachAI> SpawnPresetPlts(ProcOpGMZoneManager.GarrisonZoneRecord garrZR)
        {
            var preplacedPlts = new List<RoachAI>();
            foreach (var ps in garrZR.garrZone.pltSpawns)
            {
                // Starts each preset spawn's script event and then takes the platoon from its
                // lastSpawnedInstance, so each entry adds one RoachAI.
                ps.StartScriptEvent();
                var presetAI = ps.lastSpawnedInstance.GetComponent<RoachAI>();
                preplacedPlts.Add(presetAI);
            }

            return preplacedPlts;
        }

        protected virtual List<RoachAI> SpawnPCDGroup(SkitterAI skitter,
            Spawner spawner, PCDGroup<NodeZone> pcdGroup)
        {
            var pcds = pcdGroup.pcds;

            var plts = new List<RoachAI>();
            // Spawns the group's construction data in list order, producing one RoachAI for each
            // entry.
            for (int i = 0; i < pcds.Count; i++)
            {
                var plt = spawner.SpawnRoach(skitter, pcds[i]);
                plts.Add(plt);
            }

            return plts;
        }

    }
}
