/*
 * Spawns the starting ground forces for one AI side from the zone manager's records.
 * SpawnInitialStaticForces groups garrison zones by battlegroup parameters and buys platoons under
 * a budget scaled by node count. It spreads the platoons around the nodes relative to the enemy
 * spawn centre. It forms one combat swarm per garrison zone that produced platoons, gives it a
 * static or patrol mission, and returns one record per swarm. SpawnNodeTokenForces instead places
 * one random platoon on each node the side owns that passes the border rule, each in its own
 * static-defence swarm. Both read spawn lists and links filled during zone creation.
 */
using meldefen.Math3d;
using meldefen.Regiments.AI;
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.GUI.WorldGUI;
using meldefen.Regiments.MissionScript;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Zones;
using MoreLinq;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class WarfareGarrisonSpawner
    {
		WarfareInitNexus nexus;
		WarfareGameModeSetup gmSetup;
		WarfareGMZoneManager zm;
        WarfareStageDescriptor stageDesc;

		public WarfareGarrisonSpawner (WarfareInitNexus nexus, WarfareGameModeSetup gmSetup)
		{
			this.nexus = nexus;
			this.gmSetup = gmSetup;
            this.stageDesc = gmSetup.stageDesc;
            zm = nexus.zoneManager;
		}

		public List<WarfareGarrisonManager.GarrisonRecord> SpawnInitialStaticForces(
			SkitterAI skitter, float garBudgetPerZone, bool allowBorder)
		{
			List<WarfareGarrisonManager.GarrisonRecord> output = 
				new List<WarfareGarrisonManager.GarrisonRecord>();

			// Enemy spawns are those of the opposite side; their centre of mass is used to orient
			// and distribute placements.
			List<OpGMZoneManagerBase.NodeRecord> enemySpawns = skitter.side == eSides.Blue ?
				nexus.zoneManager.redSpawnNodes : nexus.zoneManager.blueSpawnNodes;
			Vector3 enemySpawnsCenter = enemySpawns
				.Select(z => z.node.core.position).GetCenterOfMass();

            //pull out distinct BA parameters
			List<WarfareGarrisonParameters> BAparams = 		
				nexus.zoneManager.garrisonRecords.Select(r => r.garrZone.garrisonParams)
				.Distinct().ToList();

            //remove nulls
            BAparams.RemoveAll(bg => bg == null );

            //add base garrison battlegroup to ensure all the spawns are generated
            var garrisonBG = skitter.side == eSides.Blue ? stageDesc.BlueGarrisonBG : stageDesc.redGarrisonBG;
            // The stage's base garrison battlegroup is added so zones without an override still
            // get a spawning pass even if no zone names it.
            if (garrisonBG != null && !BAparams.Contains(garrisonBG))
            {
                BAparams.Add(garrisonBG);
            }

            //spawn for each battlegroup
            foreach (WarfareGarrisonParameters bgParams in BAparams)
			{
				//make spawner
				Spawner spawner = new Spawner(bgParams);
				
				//only generate zones governed by this BA
				List<OpGMZoneManagerBase.GarrisonZoneRecord> garrisonZones = nexus.zoneManager.garrisonRecords
					.Where(nr => CheckForGarrisonValidity(nr, skitter,bgParams, allowBorder)).ToList();

				List<NodeZone> garrisonZoneNodes = garrisonZones.Select(nr => nr.node).ToList();
				// garrisonZoneNodes has one entry per garrison zone and may repeat a node; the
				// distinct list is used only to size the budget.
				List<NodeZone> garrisonNodes = garrisonZoneNodes.Distinct().ToList();

				// Radii are parallel by index to garrisonZoneNodes, and a zone without an override
				// gets 200.
				List<float> spawnPlacementRadii = garrisonZones
					.Select(nr => nr.garrZone.overrideDefaultRadius ? 
                    nr.garrZone.placementRadius : 200f).ToList();

				DistributedSpawnPlacer<NodeZone> placer = 
					new DistributedSpawnPlacer<NodeZone>(garrisonZoneNodes,
					skitter.side, spawnPlacementRadii, enemySpawnsCenter);

				// Worked example: 1.5 per zone over 3 distinct nodes gives RoundToInt(4.5), which
				// Unity rounds to the even value 4.
				int spawnBudget = Mathf.RoundToInt (garBudgetPerZone * garrisonNodes.Count);

				List<SpawnInstance> platoonsToSpawn = spawner.AllocateForceUnderBudget(spawnBudget);

				//randomly partition all this out into pcds (platoon construction data)
				List<PCDGroup<NodeZone>> spawnPCDForest = placer.SplitAndGetPCDs (platoonsToSpawn);

                //spawn each group
                List<PlatoonCore> spawnedPlatoons = new List<PlatoonCore>();
				// Auto-spawn groups are matched to a zone by node, and preset spawns are added on
				// top, both into one list for this zone.
				foreach (var garZoneRecord in garrisonZones)
				{
					//just for this node
					List<RoachAI> roachAIs = new List<RoachAI> ();

					//do auto-spawns
                    if (garZoneRecord.garrZone.useAutoSpawns)
						foreach (PCDGroup<NodeZone> pcdg in 
							spawnPCDForest.FindAll(pcdg => pcdg.zone == garZoneRecord.node))
						{
							var newRoachAIs = SpawnPCDGroup (skitter, spawner, pcdg);

                            spawnedPlatoons.AddRange(newRoachAIs.Select(r => r.platoon));
							roachAIs.AddRange (newRoachAIs);
						}

					//do premade spawns
					if (garZoneRecord.garrZone.usePresetSpawns)
					{
						roachAIs.AddRange(SpawnPresetPlts (garZoneRecord));
					}

					// A zone that produced no platoons gets no swarm and no record.
					if (roachAIs.Count > 0)
					{
						//make swarm 
						SwarmAI garSwarm = skitter.swarmLister.FormSwarm (eSwarmType.Combat, roachAIs);

                        //set mission 
                        if (garZoneRecord.garrZone.patrolMPA == null)
                        {
                            StaticDefMission newStaticMission = new StaticDefMission(true);
                            garSwarm.SetMission(newStaticMission);
                        }
                        else
                        {
                            PatrolMission newPatrolMission = new PatrolMission(garZoneRecord.garrZone.patrolMPA);
                            garSwarm.SetMission(newPatrolMission);
                        }

						//register garrison manager
						var pltCores = garSwarm.roachLister.roaches.Select(r => r.platoon).ToList();
						WarfareGarrisonManager.GarrisonRecord newRecord = 
							new WarfareGarrisonManager.GarrisonRecord(skitter.side, bgParams, garZoneRecord,pltCores);
						
						newRecord.initBudget = pltCores.Sum(p => p.parameters.price);

						output.Add(newRecord);
					}
				}

                // Veterancy is scaled by the campaign difficulty multiplier and assigned only to
                // auto-spawned platoons, since preset spawns are never added to spawnedPlatoons.
                VeterancyAssigner spawnVA =
                    new VeterancyAssigner(bgParams.GetAdjVetPercentages(
                        nexus.gmSetup.campDesc.GetDifficultyMult(nexus.gmSetup.difficulty)));

                spawnVA.Assign(spawnedPlatoons, false);

                // Each battlegroup gets a fresh spawner, which is released once its platoons are
                // placed and graded.
                spawner.OnDestroy();
			}

			return output;
        }

		//check for null node as well
		bool CheckForGarrisonValidity(OpGMZoneManagerBase.GarrisonZoneRecord garrZR, 
			SkitterAI skitter, 
			WarfareGarrisonParameters bgParams, 
			bool allowBorder)
		{
			//null node is legal here
			NodeZone node = garrZR.node;
            // A record with no node passes every check, including the battlegroup match.
            if (node == null)
			{
				return true;
			}

			//check full override
			if (garrZR.garrZone.overrideStageGarrisonBG && garrZR.garrZone.garrisonParams != bgParams)
			{
				return false;
			}

            // With an override, a zone belongs only to its own parameters; without one, only to
            // the stage's base garrison battlegroup for this side.
            var stageGarrisonParams = skitter.side == eSides.Blue ? stageDesc.BlueGarrisonBG : stageDesc.redGarrisonBG;

            if (!garrZR.garrZone.overrideStageGarrisonBG && stageGarrisonParams != bgParams) { 
				return false;
			}

			//find node record
			OpGMZoneManagerBase.NodeRecord record = nexus.zoneManager.records.Find(r => r.node == node);

            // Zones flagged for unconnected spawns skip ownership and may spawn on either side's
            // turf; others need a node this side owns.
            bool allowedByAllegianceCheck = //allow unconnected spawn will let us spawn on any side's turf
                (garrZR.garrZone.allowUnconnectedSpawn ? true 
                : node.core.allegiance.BelongsTo(skitter.side));

			// Spawn nodes always pass the border rule; other border nodes pass only when
			// allowBorder is set.
			return allowedByAllegianceCheck
				&& garrZR.garrZone.AllowedForSide(skitter.side)
				&& (record.isSpawn || allowBorder || !zm.IsBorderNode(record));
        }

        public void SpawnNodeTokenForces(SkitterAI skitter, SpawnList spawnList)
		{

			eSides side = skitter.side;
			List<OpGMZoneManagerBase.NodeRecord> enemySpawns = side == eSides.Blue ? 
				nexus.zoneManager.redSpawnNodes : nexus.zoneManager.blueSpawnNodes;
			Vector3 enemySpawnsCenter = enemySpawns
				.Select(z => z.node.core.position).ToList().GetCenterOfMass();

			// The border rule here comes from per-side stage flags instead of a parameter.
			bool isBorderAllowed = (side == eSides.Blue) ?
				stageDesc.allowBlueBorderGarrison : stageDesc.allowRedBorderGarrison; 

			foreach (OpGMZoneManagerBase.NodeRecord NR in
				nexus.zoneManager.records.Where(nr => 
					nr.node.core.allegiance.BelongsTo(side) 
					&& (nr.isSpawn || isBorderAllowed || !zm.IsBorderNode(nr)))
					.ToList()) //consume the linq here
            {
                // Each token platoon is placed at a random point within 100 units of the node
                // position.
                Vector3 plt_pos = NR.node.core.position.RandomizeCircular(100f);
                Quaternion plt_rot;

                //get the shallowest neighbor
                OpGMZoneManagerBase.NodeRecord shallowNeighbor =
                    (NR.links.IsNullOrEmpty()) ? null
                    : NR.links.MinBy(l => l.Other(NR).node.depth).Other(NR);

                // Worked example: a node at depth 3 with neighbours at depths 2 and 4 faces the
                // depth-2 neighbour. A node with no links, or one no deeper than its shallowest
                // neighbour, faces the nearest enemy spawn.
                if (shallowNeighbor == null || NR.node.depth <= shallowNeighbor.node.depth)
                {
                    var nearestEnemySpawn = enemySpawns.
                        MinBy(s => s.core.position.DistTo(NR.node.core.position));
                    plt_rot = WPUtils.LookRotation(nearestEnemySpawn.core.position - plt_pos);
                }
                else
                {
                    plt_rot = WPUtils.LookRotation(shallowNeighbor.core.position - plt_pos);

                }

                // The count returned with the random platoon caps its unit count.
                PlatoonParameters pp = spawnList.GetRandomPlatoon(out int cpcount);

                PlatoonConstructionData pltData = new PlatoonConstructionData(pp, plt_pos, plt_rot);
                pltData.trenchState = eTrenchState.Prepared;
                pltData.maxUnitCount.value = cpcount;
                // Mechanized platoons start in standard mode and all others in special mode.
                pltData.pltMode = (pp.isMechanized ? ePltMode.Standard : ePltMode.Special);

                PlatoonCore spawnedPlt = skitter.commander.platoonFactory.SpawnPlatoon(pltData);
                RoachAI tokenAI = spawnedPlt.GetComponent<RoachAI>();
                // Every token platoon forms its own one-member combat swarm.
                SwarmAI tokenSwarm = skitter.swarmLister.FormSwarm(eSwarmType.Combat, tokenAI.AsList());

                StaticDefMission pMission = new StaticDefMission(true);
                tokenSwarm.SetMission(pMission);
            }
        }

        protected virtual List<RoachAI> SpawnPresetPlts(OpGMZoneManagerBase.GarrisonZoneRecord garrZR)
		{
            List <RoachAI> newAIs = new List<RoachAI>();

			//get the rigged spawn events on this node, make plts
			foreach (SpawnPlatoonScriptEvent sE in garrZR.garrZone.pltSpawns)
            {
				// Starting each scripted spawn event creates its platoon, whose RoachAI is read
				// from the event's last spawned instance.
				sE.StartScriptEvent ();

				RoachAI reg = sE.lastSpawnedInstance.GetComponent<RoachAI>();

				newAIs.Add(reg);
			}
			return newAIs;
		}

		//should be overridden by FFW
		protected virtual List<RoachAI> 
			SpawnPCDGroup (SkitterAI skitter, Spawner spawner, PCDGroup<NodeZone> pcdGroup)
		{
			List<PlatoonConstructionData> PCDs = pcdGroup.pcds;

			List<RoachAI> rets = new List<RoachAI>();

			// One roach is spawned per construction data entry, in list order.
			for (int i = 0; i < PCDs.Count; i++) {
				RoachAI re = spawner.SpawnRoach (skitter, PCDs [i]);
				rets.Add (re);
			}
			return rets;
		}
    }
}
