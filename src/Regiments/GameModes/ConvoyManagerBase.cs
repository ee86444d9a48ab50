/*
 * Moves groups of AI platoons along a fixed chain of node zones and retires them at the end of the
 * chain. Subclasses fill groups and start GroupsUpdate, which visits one group per tick.
 * UpdateGroup drops dead or arrived platoons, removes empty groups, and hands each remaining
 * TrafficRecord to UpdateTrafficRecord, which advances its node index and reissues move orders.
 * IsNodeValid is the single rule behind IsRoadOpen and GetNodesFrom, so overriding it changes both
 * when convoys are halted and how far their orders reach.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public abstract class ConvoyManagerBase : MonoBehaviour
    {
        /// <summary>
        /// Subclasses must assign this before GroupsUpdate starts. Subclasses append groups, and
        /// UpdateGroup removes them once they are empty.
        /// </summary>
        protected List<ConvoyGroup> groups;
        
        /// <summary>
        /// Worth of a platoon at its current strength: 12 per unit with 4 units gives 48. Used to
        /// build a group's initialDPCost.
        /// </summary>
        protected static float GetPltValue(PlatoonCore plt)
        {
            return plt.parameters.pricePerUnit * plt.unitCount;
        }

        /// <summary>
        /// Round-robin: after a 5 s delay, one group is updated every 0.5 s. The index is wrapped
        /// with the count read after the update, because UpdateGroup may have removed a group.
        /// While the list is empty the index keeps its value.
        /// </summary>
        protected IEnumerator GroupsUpdate()
        {
            var wfs = new WaitForSeconds(0.5f);
            int groupID = 0;

            yield return new WaitForSeconds(5f);
            while (true)
            {
                if (groups.Count > 0) UpdateGroup(groupID);
                if (groups.Count > 0) groupID = (groupID + 1) % groups.Count;
                yield return wfs;
            }
        }

        protected virtual void UpdateGroup(int groupID)
        {
            var group = groups[groupID];
                
            // Destroyed platoons are dropped first, so the lambdas below never read a null
            // platoon.
            group.traffRecords.RemoveAll(tr => NullChecks.isNull(tr.plt));
            var lastNode = group.nodes.Last();
            // Arrival only counts while the final node is held by the group's side. Each pass
            // removes one record, so the loop ends once no platoon stands inside that node.
            if (lastNode.core.allegiance.BelongsTo(group.side))
            {
                while (true)
                {
                    var traffRec = group.traffRecords.Find(tr =>
                        lastNode.core.queries.IsInside(tr.plt.position));
                    if (traffRec == null) break;
                        
                    ExitPlatoon(group, traffRec);
                }
            }

            // An emptied group is dropped and not updated further.
            if (group.traffRecords.Count == 0)
            {
                groups.Remove(group);
                return;
            }

            foreach (var trafRec in group.traffRecords)
                UpdateTrafficRecord(trafRec, group);
        }

        protected virtual void UpdateTrafficRecord(TrafficRecord trafRec, ConvoyGroup group)
        {
            var plt = trafRec.plt;
            var nodes = group.nodes;

            // The index advances by at most one node per call, once the platoon is within 50 units
            // of the next node.
            var nodeCandidate = trafRec.nodeReached + 1;
            if (nodeCandidate < nodes.Count)
                if (plt.DistanceTo(nodes[nodeCandidate].core.position) <= 50f)
                    trafRec.nodeReached = nodeCandidate;

            // If any node from the reached one to the end fails IsNodeValid, the platoon's orders
            // are cancelled and it waits until the road opens.
            if (!IsRoadOpen(group, trafRec.nodeReached))
            {
                var cOrder = new CancelOrder(plt);
                cOrder.Issue();
                return;
            }

            // Orders start at the candidate index, even when it was just reached, and stop before
            // the first invalid node. With nodeReached 2 of 5 nodes, nodes 3 and 4 are ordered.
            // Past the last node the list is empty and no order is issued. Only the first
            // MoveOrder gets false as its third Init argument.
            var remNodes = GetNodesFrom(group, nodeCandidate);
            var moveParams = new MoveCommandParameters();
            moveParams.pfMode = ePathfindingMode.TerrainAware;
            moveParams.doMounted = true;
            for (var j = 0; j < remNodes.Count; j++)
            {
                var node = remNodes[j];
                var mOrder = new MoveOrder();
                mOrder.Init(plt, node.core.position, j > 0, moveParams);
                mOrder.Issue();
            }
        }

        protected virtual void ExitPlatoon(ConvoyGroup group, TrafficRecord trafRec)
        {
            var plt = trafRec.plt;
            group.traffRecords.Remove(trafRec);
            plt.Remove(true);
        }
        
        /// <summary>
        /// True when every node from fromNode to the end passes IsNodeValid. A start at or past the
        /// end gives true.
        /// </summary>
        public virtual bool IsRoadOpen(ConvoyGroup group, int fromNode = 0)
        {
            for (int i = fromNode; i < group.nodes.Count; i++)
                if (!IsNodeValid(group, group.nodes[i]))
                    return false;
            return true;
        }

        /// <summary>
        /// Returns the unbroken run of valid nodes from fromNode, which may be empty.
        /// </summary>
        protected virtual List<NodeZone> GetNodesFrom(ConvoyGroup group, int fromNode = 0)
        {
            var link = new List<NodeZone>(20);
            for (int i = fromNode; i < group.nodes.Count; i++)
            {
                if (!IsNodeValid(group, group.nodes[i]))
                    break;
                link.Add(group.nodes[i]);
            }
            return link;
        }

        protected virtual bool IsNodeValid(ConvoyGroup group, NodeZone node)
        {
            return node.core.allegiance.BelongsTo(group.side);
        }

        public class ConvoyGroup
        {
            public eSides side;
            public List<NodeZone> nodes;
            public List<TrafficRecord> traffRecords;
            /// <summary>
            /// Sum of the platoons' values when the group is built. Later strength losses do not
            /// change it, and it is 0 for an empty group.
            /// </summary>
            public float initialDPCost;
            
            public ConvoyGroup(eSides side, List<NodeZone> nodes, List<PlatoonCore> platoons)
            {
                this.side = side;
                this.nodes = nodes;
                traffRecords = platoons.Select(p => new TrafficRecord(p)).ToList();
                initialDPCost = traffRecords.Sum(tr => GetPltValue(tr.plt));
            }
        }

        public class TrafficRecord
        {
            public PlatoonCore plt;
            /// <summary>
            /// Index of the last node the platoon has come within range of. Starts at 0, the spawn
            /// node.
            /// </summary>
            public int nodeReached;

            public TrafficRecord(PlatoonCore plt)
            {
                this.plt = plt ?? throw new ArgumentNullException(nameof(plt));
            }
        }
    }
}
