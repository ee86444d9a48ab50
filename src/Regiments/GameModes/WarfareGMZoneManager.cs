/*
 * Tracks the warfare map as a graph of node records joined by links, with separate spawn lists for
 * Blue and Red. Setup clears every list and starts a coroutine that re-checks one record per
 * frame. Each check asks whether the node can still reach its side's spawns through friendly-owned
 * nodes. A node that cannot is reset to White, its capture flags are updated, and its depth is
 * stored as a breadth-first distance to the nearest border node. The records list must be filled
 * before the frame after Setup. AreNodesConnected and GetDepth share the explored set, so calls to
 * them must not overlap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using meldefen.Localization;
using meldefen.Regiments;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Units;
using meldefen.Regiments.Zones;

namespace meldefen.Regiments.GameModes
{
	// Assumption: depth = 0 for frontline nodes, increments as it moves further back
	public class WarfareGMZoneManager : OpGMZoneManagerBase
	{
		/// <summary>
		/// Scene-wide access to the current manager, resolved through the static singleton accessor
		/// below.
		/// </summary>
		public static WarfareGMZoneManager active
		{
			get { return instance.instance; }
		}

		#region Private Fields

		private static SceneSingletonAccessor<WarfareGMZoneManager> instance
			= new SceneSingletonAccessor<WarfareGMZoneManager>(false);

		#endregion

		public WarfareParameters parameters;
		public WarfareGameModeSetup gmSetup;

		public List<NodeZone> allNodeZones { get; protected set; }
		public List<ZoneLinkController> links { get; protected set; }
		public List<NodeRecord> records { get; protected set; }
		public List<NodeRecord> blueSpawnNodes { get; protected set; }
		public List<NodeRecord> redSpawnNodes { get; protected set; }
		public List<GarrisonZoneRecord> garrisonRecords { get; protected set; }
		public List<PhaseVPZone> vpZones { get; protected set; }
		public List<PhaseOPZone> opZones { get; protected set; }
		public List<NodeZone> playNodeZones { get; protected set; }


		/// <summary>
		/// Scratch set that AreNodesConnected and GetDepth both clear at the start of each call, so
		/// a search running inside another would corrupt it.
		/// </summary>
		private HashSet<NodeRecord> explored;


		/// <summary>
		/// Builds a new list on each call, keeping only play zones whose isTreatedAsAIUncappable
		/// flag is off.
		/// </summary>
		public List<NodeZone> GetAICappableNodes()
		{
			return playNodeZones.Where((z) => !z.isTreatedAsAIUncappable).ToList();
		}

		/// <summary>
		/// Every list is replaced with an empty one, so records and spawn lists must be filled
		/// after this call, for example through AddRecord. The coroutine's first update runs on the
		/// next frame and needs at least one record by then.
		/// </summary>
		public void Setup(WarfareParameters parameters, WarfareGameModeSetup setup)
		{
			this.parameters = parameters;
			this.gmSetup = setup;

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

		#region IEnumerator

		/// <summary>
		/// Round-robin update: with 3 records, frames touch records 0, 1, 2, 0, 1 and so on. An
		/// empty records list makes the modulo divide by zero.
		/// </summary>
		private IEnumerator ZoneStateUpdateCoroutine()
		{
			int zID = 0;
			while (true)
			{
				yield return null;	// Once per frame
				NodeRecord record = records[zID++ % records.Count];
				UpdateConnectivity(record);
			}
		}

		#endregion

		/// <summary>
		/// Updates all records immediately, in list order, instead of waiting for the per-frame
		/// cycle.
		/// </summary>
		public void ForceUpdateConnectivity()
		{
			for (int i = 0; i < records.Count; i++)
			{
				UpdateConnectivity(records[i]);
			}
		}

		/// <summary>
		/// A node with no links, or one that ignores connection for allegiance, counts as connected
		/// for both sides and gets depth -1. Otherwise, a Blue or Red node with no friendly path to
		/// its own spawns is reset to White. For example, a Blue node whose only Blue neighbour was
		/// taken by Red loses its route and turns White.
		/// </summary>
		private void UpdateConnectivity(NodeRecord record)
		{
			bool isDisconnectable = record.links.Count == 0
								 || record.node.ignoresConnectionForAllegiance;
			bool isBlueSpawn = record.isSpawn && record.originalSpawnSide == eSides.Blue;
			bool isRedSpawn = record.isSpawn && record.originalSpawnSide == eSides.Red;
			bool blueConnected = isDisconnectable || isBlueSpawn || IsNodeConnectedToSpawn(record, eSides.Blue);
			bool redConnected = isDisconnectable || isRedSpawn || IsNodeConnectedToSpawn(record, eSides.Red);

			eSides recordSide = record.side;
			if (!isDisconnectable && recordSide == eSides.Blue && !blueConnected)
			{
				record.node.ForceSetOwnership(eSides.White);
			}
			if (!isDisconnectable && recordSide == eSides.Red && !redConnected)
			{
				record.node.ForceSetOwnership(eSides.White);
			}

			 // Blue can never take spawn bases other than its own
			record.node.isCapturableByBlue = isBlueSpawn
										 || (!record.isSpawn && blueConnected);
			// Red has no spawn exception, so any node connected to Red's spawns is capturable by
			// Red, including Blue spawns.
			record.node.isCapturableByRed = redConnected;

			// Disconnectable nodes get -1 here; all other nodes take GetNodeDepth's value.
			record.node.depth = isDisconnectable ? -1 : GetNodeDepth(record);
		}

		/// <summary>
		/// Linear search that returns null when no record matches.
		/// </summary>
		public NodeRecord GetRecord(NodeZone nodeZone)
		{
			return records.Find((r) => r.node == nodeZone);
		}

		public NodeRecord GetRecord(ZoneCore core)
		{
			return records.Find((r) => r.core == core);
		}

		public void AddRecord(NodeRecord record)
		{
			records.Add(record);
		}

		/// <summary>
		/// Searches from the record toward each spawn of the given side, passing only through nodes
		/// whose core belongs to that side. It returns true at the first spawn reached. Any side
		/// other than Blue or Red throws.
		/// </summary>
		public bool IsNodeConnectedToSpawn(NodeRecord record, eSides side)
		{
			if (side == eSides.Blue)
				return blueSpawnNodes.Exists(s => AreNodesConnected(record, s,
					(nodeRecord) => nodeRecord.node.core.allegiance.BelongsTo(side)));

			if (side == eSides.Red)
				return redSpawnNodes.Exists(s => AreNodesConnected(record, s,
					(nodeRecord) => nodeRecord.node.core.allegiance.BelongsTo(side)));

			throw new ArgumentException();
		}

		// CAUTION: this should NOT be used for node depth detection, due to the node being queried currently
		// BELONGING to the side it wishes to be route checked on; meaning that it'll always return a "SUCCESS" route.
		// Use IsBorderNode for such cases instead.
		public bool AreNodesConnected(NodeRecord recordA, NodeRecord recordB, NodeViabilityDelegate NodeViableCheck = null)
		{
			explored.Clear();
			bool isConnected = false;
			int depth = 0;
			ExploreNode(recordA, recordB, explored, 0, ref isConnected, ref depth, IsConnectedTo, NodeViableCheck);
			return isConnected;
		}

		/// <summary>
		/// Returns -1 for White records. Otherwise it returns the breadth-first distance to the
		/// nearest node that has a neighbour outside the record's side, so 0 means the record
		/// itself is on the border.
		/// </summary>
		public int GetNodeDepth(NodeRecord record)
		{
			if (record.side == eSides.White)
				return -1;

			return GetDepth(record, record.side);
		}

		// For frontline/atk-defend detection, to avoid issues with ignoring the base node and "its own allegiance",
		// since this is not asking if there is any route to spawn, but instead, if it is part of the border of the route.
		public bool IsBorderNode(NodeRecord nodeRecord)
		{
			eSides nodeSide = nodeRecord.side;

			if (nodeSide == eSides.White)	// Ownerless nodes are not borders
				return false;

			for (int linkID = 0; linkID < nodeRecord.links.Count; linkID++)
			{
				NodeRecord otherNodeRecord = nodeRecord.links[linkID].Other(nodeRecord);
				if (!otherNodeRecord.node.core.allegiance.BelongsTo(nodeSide))
					return true;
			}

			return false;
		}

		// Depth-First search
		private void ExploreNode(NodeRecord record, NodeRecord target, HashSet<NodeRecord> explored, int curDepth,
								 ref bool isConnected, ref int depth, NodeConnectivityDelegate NodeConnectCheck,
								 NodeViabilityDelegate NodeViableCheck = null)
		{
			if (isConnected)
				return;

			if (!record.node.isActiveAndEnabled)
				return;

			if (!target.node.isActiveAndEnabled)
				return;

			// Connection is tested before the record is marked explored, so the target never has
			// to enter the explored set.
			if (NodeConnectCheck(record, target))
			{
				isConnected = true;
				depth = curDepth;
				return;
			}

			explored.Add(record);

			for (int i = 0; i < record.links.Count; i++)
			{
				NodeRecord s = record.links[i].Other(record);
				if (explored.Contains(s))
					continue;

				if (NodeViableCheck != null && !NodeViableCheck(s))
					continue;

				ExploreNode(s, target, explored, curDepth++, ref isConnected, ref depth, NodeConnectCheck, NodeViableCheck);
				if (isConnected) break;
			}
		}

		/// <summary>
		/// True when any of the record's links accepts target in its Has check, which makes them
		/// direct neighbours.
		/// </summary>
		private bool IsConnectedTo(NodeRecord record, NodeRecord target)
		{
			for (int i = 0; i < record.links.Count; i++)
			{
				if (record.links[i].Has(target)) return true;
			}
			return false;
		}

		/// <summary>
		/// Breadth-first search across all links regardless of owner. A node queued twice is
		/// skipped when it is dequeued again. It returns the level of the first node that borders a
		/// non-owned node, or -1 if none is reachable.
		/// </summary>
		private int GetDepth(NodeRecord record, eSides side)
		{
			explored.Clear();

			Queue<Tuple<NodeRecord, int>> q = new Queue<Tuple<NodeRecord, int>>();
			q.Enqueue(new Tuple<NodeRecord, int>(record, 0));

			while (q.Count > 0)
			{
				var t = q.Dequeue();
				NodeRecord r = t.Item1;
				int d = t.Item2;

				if (explored.Contains(r)) continue;
				explored.Add(r);

				if (IsBorder(r, side)) return d;

				for (int i = 0; i < r.links.Count; i++)
				{
					NodeRecord s = r.links[i].Other(r);
					if (explored.Contains(s)) continue;
					q.Enqueue(new Tuple<NodeRecord, int>(s, d + 1));
				}
            }

			return -1;	// If 0, will always be accepted as being border regardless of the answer.
		}

		/// <summary>
		/// Same test as IsBorderNode, but against an explicit side instead of the record's own
		/// side.
		/// </summary>
		private bool IsBorder(NodeRecord record, eSides side)
		{
			for (int i = 0; i < record.links.Count; i++)
			{
				NodeRecord nodeRecord = record.links[i].Other(record);
				if (!nodeRecord.node.core.allegiance.BelongsTo(side))
					return true;
			}

			return false;
		}
	}
}
