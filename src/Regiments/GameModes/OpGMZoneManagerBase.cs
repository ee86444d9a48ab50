/*
 * Declares the nested record types and predicate signatures that zone managers use to treat node
 * zones as a graph. NodeRecord wraps a NodeZone and its core, and starts with an empty edge list.
 * GarrisonZoneRecord pairs a garrison zone with a node that defaults to null. The two delegates
 * test a pair of records or a single record.
 */
using meldefen.Localization;
using meldefen.Mapping.GPPoints;
using meldefen.Regiments.GUI.WorldGUI;
using meldefen.Regiments.Zones;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    #region NodeRecord
    public abstract class OpGMZoneManagerBase : GameModeZoneManagerBase
    {
        public class NodeRecord
        {
            public ZoneCore core;
            public NodeZone node;
            public List<GraphEdge<NodeRecord>> links;
            public bool isSpawn;
            public eSides originalSpawnSide;
            public bool isExit;

            /// <summary>
            /// Reads the core's allegiance on every access, so it reflects captures made after the
            /// record was built.
            /// </summary>
            public eSides side { get { return core.allegiance.GetCurrentSide(); } }

            public NodeRecord(NodeZone node)
            {
                this.node = node;
                this.core = node.core;
                this.links = new List<GraphEdge<NodeRecord>>();
            }
        }
        #endregion

        #region GarrZoneRecord
        public class GarrisonZoneRecord
        {
            public GarrisonZone garrZone;
            public NodeZone node;
            public GarrisonZoneRecord(GarrisonZone garrZone, NodeZone node = null)
            {
                this.garrZone = garrZone;
                this.node = node;
            }
        }
        #endregion

        public delegate bool NodeConnectivityDelegate(NodeRecord nodeA, NodeRecord nodeB);

        public delegate bool NodeViabilityDelegate(NodeRecord nodeRecord);
    }
}
