/*
 * Builds the zone graph of a procedural operation from the map's node array and stores it in the
 * zone manager taken from the nexus. CreateZones makes one zone and one record per map node, then
 * joins records through the map's valid links, tags zones named by special map assets, and finally
 * starts the reach calculator over the play zones. The manager's lists must already exist, which
 * its Setup provides, and they must be empty, because record and zone positions are matched to
 * node positions. AddSupplyHubs reads the blue spawn records, so it is only useful after
 * CreateZones. The three overrides attach VP, OP and garrison components to a zone's object and
 * register each in the manager, where the mission task manager later finds the VP zones.
 */
using System;
using System.Linq;
using meldefen.Mapping.GPPoints;
using meldefen.Regiments.GUI.WorldGUI;
using meldefen.Regiments.Zones;
using UnityEngine;


namespace meldefen.Regiments.GameModes
{
    public class ProcOpGMZoneMaker : OpGMZoneMakerBase
    {
        public ProcOpInitNexus nexus;
        ProcOpGMZoneManager zm;


        public ProcOpGMZoneMaker(ProcOpInitNexus nexus, OpPA mpa)
        {
            this.nexus = nexus;
            this.mpa = mpa;
            this.zm = nexus.zoneManager;

            // Copied once from the stage descriptor, so later changes to the descriptor are not
            // picked up.
            allowBorderDeployment = nexus.gmSetup.stageDesc.allowBorderDeployment;
        }


        /// <summary>
        /// Gives supply hub components to the core of each record listed as a blue spawn; red
        /// spawns get none.
        /// </summary>
        public void AddSupplyHubs()
        {
            for (int i = 0; i < zm.records.Count; ++i)
            {
                var currRecord = zm.records[i];

                if (zm.blueSpawnNodes.Contains(currRecord))
                {
                    MapZoneFactory.active.AddSupplyHubComponents(currRecord.node.core);
                }
            }
        }


        public void CreateZones()
        {
            for (int i = 0; i < mpa.nodeArray.nodes.Count; ++i)
            {
                var mapPoint = mpa.nodeArray.nodes[i];

                // Links are resolved by node index later on, so every node must produce a record
                // at the same position.
                if (!mapPoint.isActiveAndEnabled)
                {
                    throw new UnityException("Disabled NodeMapPoints not supported - links won't handle such scenario properly");
                }

                DetermineParameters(mpa, i, out ZoneData testData);

                NodeZone zone = null;

                // The kinds are exclusive and checked in order: a spawn zone that also has an exit
                // stage is still built as a spawn zone.
                if (testData.isSpawnZone)
                {
                    zone = MakeSpawnZone(testData, mapPoint.worldPos);
                }
                else if (testData.exitStage != -1)
                {
                    zone = MakeExitNodeZone(testData, mapPoint.worldPos);
                }
                else
                {
                    zone = MakeNodeZone(testData, mapPoint.worldPos);
                }

                zm.allNodeZones.Add(zone);

                // Spawn zones stay out of the play list, so the reach calculator and
                // GetAICappableNodes never see them.
                if (!testData.isSpawnZone)
                {
                    zm.playNodeZones.Add(zone);
                }

                // Reading index i only gives the zone just added because allNodeZones started
                // empty; the record then lands at index i of records for the same reason.
                var rec = new OpGMZoneManagerBase.NodeRecord(zm.allNodeZones[i]);

                rec.isSpawn = testData.isSpawnZone;
                rec.originalSpawnSide = testData.side;
                rec.isExit = testData.exitStage != -1;

                zm.AddRecord(rec);

                if (testData.isSpawnZone && testData.side == eSides.Blue)
                {
                    zm.blueSpawnNodes.Add(rec);
                }

                if (testData.isSpawnZone && testData.side == eSides.Red)
                {
                    zm.redSpawnNodes.Add(rec);
                }
            }

            for (int i = 0; i < mpa.nodeArray.links.Count; ++i)
            {
                var link = mpa.nodeArray.links[i];

                // Each link makes one edge object that both end records share, so Other can be
                // called from either end.
                if (link.isValid)
                {
                    // A vertex missing from the node list gives -1, and the records lookup then
                    // throws.
                    int aIndex = mpa.nodeArray.nodes.IndexOf(link.vertexA);
                    int bIndex = mpa.nodeArray.nodes.IndexOf(link.vertexB);

                    var recA = zm.records[aIndex];
                    var recB = zm.records[bIndex];

                    var recordLink = new GraphEdge<OpGMZoneManagerBase.NodeRecord>(recA, recB);

                    recA.links.Add(recordLink);
                    recB.links.Add(recordLink);


                    zm.links.Add(MakeZoneLink(recA.node, recB.node, zm.transform));
                }
            }

            // Passing true also collects special map assets on inactive children.
            var spPas = mpa.GetComponentsInChildren<OpSpecialPA>(true);

            foreach (var spPa in spPas)
            {
                for (int i = 0; i < spPa.nodes.Count; ++i)
                {
                    int index = mpa.nodeArray.nodes.IndexOf(spPa.nodes[i]);

                    var zone = zm.records[index].node;

                    // Each zone is tagged with its asset's index and its position in that asset's
                    // list: the third node of asset 2 gets (2, 2).
                    ZoneSpecialIndex.AddComponent(zone.gameObject, spPa.paIndex, i);
                }
            }

            // Runs last, when every play zone exists; spawn zones are not passed in.
            ZoneReachCalcManager.active.Init(zm.playNodeZones.Select(o => o.core).ToList());
        }


        protected override void AddVPZoneElement(ZoneCore zone, PhaseVPZoneData vpData)
        {
            var vpZone = zone.gameObject.AddComponent<PhaseVPZone>();

			// On a stage that is not clean the component is added without this VP data.
			if(nexus.gmSetup.phaseSave.stageSave.isCleanStage)
				vpZone.SetData(vpData, nexus.gmSetup.phaseID);

			var vpLabel = MapZoneFactory.active.AddExtrasLabel<NodeZoneVPLabel>(MapZoneFactory.active.vpNodeZoneLabelPrefab, zone);

			vpLabel.Setup(vpZone);

			zm.vpZones.Add(vpZone);
        }


        protected override void AddOPZoneElement(ZoneCore zone, PhaseOPZoneData opData)
        {
            var opZone = zone.gameObject.AddComponent<PhaseOPZone>();

            if(nexus.gmSetup.phaseSave.stageSave.isCleanStage)
                opZone.SetData(opData);

			var opLabel = MapZoneFactory.active.AddExtrasLabel<NodeZoneOPLabel>(MapZoneFactory.active.opNodeZoneLabelPrefab, zone);

			opLabel.Setup(opZone);

			zm.opZones.Add(opZone);
        }


		protected override void AddGarrisonElements(ZoneCore zone, GarrisonComponent garrComp)
		{
			var gz = zone.gameObject.AddComponent<GarrisonZone>();

			gz.Setup(garrComp);

			zm.garrisonRecords.Add(new OpGMZoneManagerBase.GarrisonZoneRecord(gz, zone.GetComponent<NodeZone>()));
		}
    }
}
