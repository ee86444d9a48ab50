/*
 * Builds the zone graph for a warfare stage from a node map. Each enabled map point becomes a
 * spawn, exit or ordinary node zone, and a matching record is registered with the zone manager.
 * Each valid link between map points becomes an edge shared by two records, plus a zone link under
 * the manager. AddSupplyHubs reads the blue spawn records that CreateZones fills, so it adds
 * nothing before CreateZones has run. The override hooks attach victory-point, objective and
 * garrison components to a zone, register them with the same manager, and apply phase data only on
 * a clean stage.
 */
using System.Linq;
using meldefen.Regiments.Zones;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.GUI.WorldGUI;
using meldefen.Mapping.GPPoints;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
	public class WarfareGMZoneMaker : OpGMZoneMakerBase
	{
		public WarfareInitNexus nexus;
        WarfareGMZoneManager zm;

        /// <summary>
        /// Keeps the nexus and stores mpa in the inherited field that CreateZones reads. Copies
        /// border deployment from the stage descriptor and zone capture time from the campaign
        /// descriptor into base class fields.
        /// </summary>
        public WarfareGMZoneMaker(WarfareInitNexus nexus, OpPA mpa)
		{
			this.nexus = nexus;
			this.mpa = mpa;
            zm = nexus.zoneManager;

            allowBorderDeployment = nexus.gmSetup.stageDesc.allowBorderDeployment;
            zoneCapTime = nexus.gmSetup.campDesc.zoneCapTime;
        }

		public void AddSupplyHubs()
		{
			// Only records that also sit in the blue spawn list get supply hub components; red
			// spawns and play zones get none here.
			for (int i = 0; i < zm.records.Count; i++)
			{
				OpGMZoneManagerBase.NodeRecord nR = zm.records[i];

				if (zm.blueSpawnNodes.Contains(nR))
				{
					MapZoneFactory.active.AddSupplyHubComponents(nR.node.core);
				}
			}
		}

		public void CreateZones()
		{
			for (int i = 0; i < mpa.nodeArray.nodes.Count; i++)
			{
				NodeMapPoint nmp = mpa.nodeArray.nodes[i];

				// Records are later matched to map points by list index, so skipping a point would
				// shift every later index; the build aborts instead.
				if (!nmp.isActiveAndEnabled)
				{
					throw new UnityException ("Disabled NodeMapPoints not supported - links won't handle such scenario properly");
				}

                DetermineParameters(mpa, i, out ZoneData zoneData);

				NodeZone zone = null;
				
				//now generate the appropriate zone subtype
				if (zoneData.isSpawnZone)
				{
					// The spawn flag wins over an exit stage; an exitStage of -1 marks a zone that
					// is not an exit.
					zone = MakeSpawnZone(zoneData, nmp.worldPos);
				}
				else if (zoneData.exitStage != -1)
				{
					zone = MakeExitNodeZone(zoneData, nmp.worldPos);
				}
				else
				{
					zone = MakeNodeZone(zoneData, nmp.worldPos);
				}

                zm.allNodeZones.Add(zone);
				// Spawn zones stay out of playNodeZones, so the reach calculation at the end never
				// includes them.
				if (!zoneData.isSpawnZone)
				{
                    zm.playNodeZones.Add(zone);
				}

				// Indexing allNodeZones by i assumes the list was empty before this loop, so entry
				// i is the zone just added for map point i.
				OpGMZoneManagerBase.NodeRecord rec = new OpGMZoneManagerBase.NodeRecord(zm.allNodeZones[i]);
				rec.isSpawn = zoneData.isSpawnZone;
				rec.originalSpawnSide = zoneData.side;
				rec.isExit = zoneData.exitStage != -1;
				zm.AddRecord(rec);

                if (zoneData.isSpawnZone && zoneData.side == eSides.Blue)
                {
                    zm.blueSpawnNodes.Add(rec);
                }

                if (zoneData.isSpawnZone && zoneData.side == eSides.Red)
                {
                    zm.redSpawnNodes.Add(rec);
                }
            }

			// This loop runs only after every node has a record, because the endpoints are found
			// by their index in the node list.
			for (int i = 0; i < mpa.nodeArray.links.Count; i++)
			{
				GraphEdge<NodeMapPoint> link = mpa.nodeArray.links [i];
				
				if (!link.isValid)
				{
					continue;
				}

				//find vert a and b
				int ai = mpa.nodeArray.nodes.IndexOf (link.vertexA);
				int bi = mpa.nodeArray.nodes.IndexOf (link.vertexB);

				//find the records
				OpGMZoneManagerBase.NodeRecord aR = zm.records [ai];
				OpGMZoneManagerBase.NodeRecord bR = zm.records [bi];

				//make edge
				GraphEdge<OpGMZoneManagerBase.NodeRecord> nlink = new GraphEdge<OpGMZoneManagerBase.NodeRecord> (aR, bR);
				aR.links.Add (nlink);
				bR.links.Add (nlink);

				zm.links.Add (MakeZoneLink (aR.node, bR.node, zm.transform));
			}

			// Passing true includes inactive children. The j-th node of each special area gets an
			// index component holding the area's paIndex and j.
			OpSpecialPA[] spas = mpa.GetComponentsInChildren<OpSpecialPA> (true);
			foreach (OpSpecialPA spa in spas)
			{
				for (int j = 0; j < spa.nodes.Count; j++)
				{
					int nodei = mpa.nodeArray.nodes.IndexOf(spa.nodes[j]);
					ZoneSpecialIndex.AddComponent(zm.records[nodei].node.gameObject, spa.paIndex, j);
				}
			}

			//reaches
			ZoneReachCalcManager.active.Init(zm.playNodeZones.Select(o => o.core).ToList());
		}

        protected override void AddVPZoneElement (ZoneCore zone, PhaseVPZoneData vpData)
		{
            //make and setup
            PhaseVPZone vpz = zone.gameObject.AddComponent<PhaseVPZone>();

			// The component, label and vpZones entry are always created; saved phase data is
			// applied only on a clean stage.
			if (nexus.gmSetup.phaseSave.stageSave.isCleanStage)
			{
                vpz.SetData(vpData, nexus.gmSetup.phaseID);
			}

			//also make the label
			MapZoneFactory.active.AddExtrasLabel<NodeZoneVPLabel>(MapZoneFactory.active.vpNodeZoneLabelPrefab, zone)
				.Setup(vpz);
            zm.vpZones.Add(vpz);
        }

		protected override void AddOPZoneElement (ZoneCore zone, PhaseOPZoneData opData)
		{
            //make and setup
            PhaseOPZone opz = zone.gameObject.AddComponent<PhaseOPZone>();
			// As with victory-point zones, objective data is applied only on a clean stage, while
			// the label and registration always happen.
			if (nexus.gmSetup.phaseSave.stageSave.isCleanStage)
			{
				opz.SetData(opData);
			}

			//also make the label
			MapZoneFactory.active.AddExtrasLabel<NodeZoneOPLabel>(MapZoneFactory.active.opNodeZoneLabelPrefab, zone)
				.Setup(opz);

            zm.opZones.Add(opz);
		}
        

        protected override void AddGarrisonElements (ZoneCore zone, GarrisonComponent garrComp)
		{
			//add regular zone
			GarrisonZone garrisonZone = zone.gameObject.AddComponent<GarrisonZone>();
			garrisonZone.Setup(garrComp);
            // The record pairs the garrison with the NodeZone on the same object, which is null if
            // that object has none.
            zm.garrisonRecords.Add(new OpGMZoneManagerBase.GarrisonZoneRecord(garrisonZone,
					zone.GetComponent<NodeZone>()));
        }
    }
}
