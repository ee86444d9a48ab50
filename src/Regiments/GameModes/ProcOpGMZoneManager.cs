/*
 * Holds the zone graph of a procedural operation and keeps each node's capture flags, ownership
 * and depth in step with how the node connects to each side's spawns. Setup creates empty lists,
 * disables the existing zones and starts a coroutine that refreshes one record per frame in turn,
 * while ForceUpdateConnectivity refreshes all of them at once. Connectivity is a depth-first walk
 * through nodes held by the side being tested, and depth is a breadth-first search for the nearest
 * border node. Both searches clear and reuse the same explored set, so one must finish before the
 * next starts.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using meldefen.Mapping.GPPoints;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
	public class ProcOpGMZoneManager : OpGMZoneManagerBase
	{
		public ProcOpParameters parameters;
		public ProcOpGameModeSetup gmSetup;

		public List<NodeZone> allNodeZones { get; protected set; }
		public List<ZoneLinkController> links { get; protected set; }
		/// <summary>
		/// Filled by the zone maker so that each record's index equals its map node's index.
		/// </summary>
		public List<NodeRecord> records { get; protected set; }

		public List<NodeRecord> blueSpawnNodes { get; protected set; }
		public List<NodeRecord> redSpawnNodes { get; protected set; }

		public List<GarrisonZoneRecord> garrisonRecords { get; protected set; }

		public List<PhaseVPZone> vpZones { get; protected set; }

		public List<PhaseOPZone> opZones { get; protected set; }

		public List<NodeZone> playNodeZones { get; protected set; }

		public List<NodeZone> GetAICappableNodes() => playNodeZones.Where(z => z.isTreatedAsAIUncappable == false).ToList();

		/// <summary>
		/// Scratch set that every search clears before use.
		/// </summary>
		private HashSet<NodeRecord> explored;

		private static readonly SceneSingletonAccessor<ProcOpGMZoneManager> ia = new SceneSingletonAccessor<ProcOpGMZoneManager>(false);

		public static ProcOpGMZoneManager active => ia.instance;



		public void Setup(ProcOpParameters parameters, ProcOpGameModeSetup setup)
		{
			this.parameters = parameters;
			gmSetup = setup;

			allNodeZones = new List<NodeZone>();
			playNodeZones = new List<NodeZone>();
			links = new List<ZoneLinkController>();
			records = new List<NodeRecord>();
			blueSpawnNodes = new List<NodeRecord>();
			redSpawnNodes = new List<NodeRecord>();
			vpZones = new List<PhaseVPZone>();
			opZones = new List<PhaseOPZone>();
			garrisonRecords = new List<GarrisonZoneRecord>();
			explored = new HashSet<NodeRecord>();

			DisableExistingZones();

			StartCoroutine(ZoneStateUpdateCoroutine());
		}


		/// <summary>
		/// The first update comes one frame after Setup, and records must hold at least one entry
		/// by then or the modulo divides by zero. With 3 records, frames visit indices 0, 1, 2, 0,
		/// 1 and so on.
		/// </summary>
		private IEnumerator ZoneStateUpdateCoroutine()
		{
			int zID = 0;

			while (true)
			{
				yield return null;

				UpdateConnectivity(records[zID++ % records.Count]);
			}
		}


		public void ForceUpdateConnectivity()
		{
			for (int i = 0; i < records.Count; ++i)
				UpdateConnectivity(records[i]);
		}


		/// <summary>
		/// Nodes without links, or nodes that ignore connection, count as connected to both sides:
		/// their owner is never reset and their depth is -1. Otherwise a node held by a side that
		/// cannot reach any of that side's spawns through that side's nodes falls to White.
		/// </summary>
		private void UpdateConnectivity(NodeRecord record)
		{
			bool noConnections = record.links.Count == 0 || record.node.ignoresConnectionForAllegiance;
			bool isBlueSpawn = record.isSpawn && record.originalSpawnSide == eSides.Blue;
			bool isRedSpawn = record.isSpawn && record.originalSpawnSide == eSides.Red;
			bool isBlueConnected = noConnections || isBlueSpawn || IsNodeConnectedToSpawn(record, eSides.Blue);
			bool isRedConnected = noConnections || isRedSpawn || IsNodeConnectedToSpawn(record, eSides.Red);
			var side = record.side;

			if (!noConnections)
			{
				if (side == eSides.Blue && !isBlueConnected)
					record.node.ForceSetOwnership(eSides.White);

				if (side == eSides.Red && !isRedConnected)
					record.node.ForceSetOwnership(eSides.White);
			}

			// Blue can capture its own spawn or any connected non-spawn node. Red's flag has no
			// spawn test, so any red-connected node, a blue spawn included, is capturable by red.
			record.node.isCapturableByBlue = isBlueSpawn || (!record.isSpawn && isBlueConnected);
			record.node.isCapturableByRed = isRedConnected;
			record.node.depth = noConnections ? -1 : GetNodeDepth(record);
		}

		public NodeRecord GetRecord(NodeZone nodeZone) => records.Find(r => r.node == nodeZone);

		public NodeRecord GetRecord(ZoneCore core) => records.Find(r => r.core == core);

		public void AddRecord(NodeRecord record)
		{
			records.Add(record);
		}

		/// <summary>
		/// Succeeds when some spawn of the side is reachable through neighbours the side holds; the
		/// starting node's own owner is not checked. Any side other than Blue or Red throws.
		/// </summary>
		public bool IsNodeConnectedToSpawn(NodeRecord record, eSides side)
		{
			if (side == eSides.Blue)
				return blueSpawnNodes.Exists(s => AreNodesConnected(record, s, NodeViableForBlue));

			if (side == eSides.Red)
				return redSpawnNodes.Exists(s => AreNodesConnected(record, s, NodeViableForRed));

			throw new ArgumentException();
			
			bool NodeViableForBlue(NodeRecord nodeRecord) => nodeRecord.node.core.allegiance.BelongsTo(eSides.Blue);
			bool NodeViableForRed(NodeRecord nodeRecord) => nodeRecord.node.core.allegiance.BelongsTo(eSides.Red);
		}


		/// <summary>
		/// A null check lets every neighbour through. The walk stops at the first node that links
		/// directly to recordB.
		/// </summary>
		public bool AreNodesConnected(NodeRecord recordA, NodeRecord recordB, NodeViabilityDelegate NodeViableCheck = null)
		{
			explored.Clear();

			bool connected = false;
			int depth = 0;

			ExploreNode(recordA, recordB, explored, 0, ref connected, ref depth, IsConnectedTo, NodeViableCheck);

			return connected;
		}

		

		/// <summary>
		/// White nodes get -1; other nodes get their hop count to the nearest node that borders a
		/// different owner.
		/// </summary>
		public int GetNodeDepth(NodeRecord record)
		{
			if (record.side == eSides.White)
				return -1;

			return GetDepth(record, record.side);
		}

		/// <summary>
		/// A node is a border when at least one neighbour does not belong to its side; a White node
		/// never is, and a node without links is not either.
		/// </summary>
		public bool IsBorderNode(NodeRecord nodeRecord)
		{
			var side = nodeRecord.side;

			if(side == eSides.White)
				return false;

			for(int i = 0; i < nodeRecord.links.Count; i++)
			{
				if(!nodeRecord.links[i].Other(nodeRecord).node.core.allegiance.BelongsTo(side))
					return true;
			}

			return false;
		}


		#region Node depth calculations
		
		/// <summary>
		/// Returns without result if this node or the target is disabled. The adjacency test runs
		/// before the node is marked explored, and a neighbour is skipped when it is already
		/// explored or fails the viability check.
		/// </summary>
		private void ExploreNode(NodeRecord record, NodeRecord target, HashSet<NodeRecord> explored, int curDepth, ref bool isConnected, ref int depth, NodeConnectivityDelegate NodeConnectCheck, NodeViabilityDelegate NodeViableCheck = null)
		{
			if(isConnected)
				return;

			if(record.node.isActiveAndEnabled == false)
				return;

			if (target.node.isActiveAndEnabled == false)
				return;

			if (NodeConnectCheck(record, target))
			{
				isConnected = true;
				depth = curDepth;
				
				return;
			}
			
			explored.Add(record);
			
			for(int i = 0; i < record.links.Count; ++i)
			{
				var r = record.links[i].Other(record);
				
				if(explored.Contains(r))
					continue;

				if(NodeViableCheck != null && NodeViableCheck(r) == false)
					continue;

				ExploreNode(r, target, explored, curDepth++, ref isConnected, ref depth, NodeConnectCheck, NodeViableCheck);

				if(isConnected)
					break;
			}
		}

		
		/// <summary>
		/// Plain adjacency: true when one of the record's edges has the target at either end.
		/// </summary>
		private bool IsConnectedTo(NodeRecord record, NodeRecord target)
		{
			for(int i = 0; i < record.links.Count; ++i)
			if(record.links[i].Has(target))
				return true;
			
			return false;
		}


		//Explore having the goal being able to reach borders
		private int GetDepth(NodeRecord record, eSides side)
		{
			explored.Clear();

			// The search steps through neighbours of any owner, and depth grows by one per hop.
			// Example: blue A links only to blue B, and B links to red C; A is not a border, B is,
			// so A gets depth 1.
			var recordsToExplore = new Queue<Tuple<NodeRecord, int>>();

			recordsToExplore.Enqueue(new Tuple<NodeRecord, int>(record, 0));

			while(recordsToExplore.Count > 0)
			{
				var recordDepth = recordsToExplore.Dequeue();
				var r = recordDepth.Item1;
				var depth = recordDepth.Item2;

				// A record can be queued more than once before it is dequeued, so duplicates are
				// dropped here.
				if(explored.Contains(r))
					continue;

				explored.Add(r);

				if (IsBorder(r, side))
					return depth;
				
				for(int i = 0; i < r.links.Count; ++i)
				{
					var newRecord = r.links[i].Other(r);
					
					if(explored.Contains(newRecord))
						continue;

					recordsToExplore.Enqueue(new Tuple<NodeRecord, int>(newRecord, depth + 1));
				}
			}
			
			// Reached only when no node in the connected group has a neighbour outside the side.
			return -1;
		}


		/// <summary>
		/// Same test as IsBorderNode, but it takes the side as an argument and has no White
		/// shortcut.
		/// </summary>
		private bool IsBorder(NodeRecord record, eSides side)
		{
			for(int i = 0; i < record.links.Count; ++i)
			{
				if(!record.links[i].Other(record).node.core.allegiance.BelongsTo(side))
					return true;
			}

			return false;
		}

		#endregion
	}
}
