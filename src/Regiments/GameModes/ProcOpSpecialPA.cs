/*
 * Scene component that holds an ordered list of map nodes for one special point array index. In
 * the editor it labels each node with that index and its position, coloured by the node's initial
 * allegiance. At runtime GetLinkedNodes turns each list position into the node zone tagged with
 * the same primary (paIndex) and secondary (list position) indices.
 */
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using meldefen.Regiments.SaveStates;
using ColorUtility = UnityEngine.ColorUtility;
using meldefen.Mapping.GPPoints;
using meldefen.Regiments.Zones;
using MoreLinq;

namespace meldefen.Regiments.GameModes
{
    public class ProcOpSpecialPA : MonoBehaviour
    {
        public string note;
        public List<NodeMapPoint> nodes;
        public int paIndex;

        protected virtual void OnDrawGizmos()
        {
            if (nodes is null)
                return;

            for (int i = 0; i < nodes.Count; i++)
            {
                var node = nodes[i];
                var col = SelectColor(node);

                GizmoText.DrawText($"SpecPA_{paIndex}_{i}", node.worldPos, col, 9);
            }
        }

        Color SelectColor(NodeMapPoint node)
        {
            // Label colours are 65% of the way from white to red or blue. Nodes with no allegiance
            // component, or with any other side, are labelled white.
            Color redCol = Color.Lerp(Color.white, Color.red, 0.65f);
            Color blueCol = Color.Lerp(Color.white, Color.blue, 0.65f);
            
            var ias = node.GetComponent<InitialAllegianceComponent>();
            if (ias != null && ias.side == eSides.Blue)
            {
                return blueCol;
            }
            else if (ias != null && ias.side == eSides.Red)
            {
                return redCol;
            }

            return Color.white;
        }

        /// <summary>
        /// Returns one zone per entry in nodes, in the same order, matched only by index. Every
        /// secondary index 0 to nodes.Count - 1 needs a tagged zone: otherwise Find returns null
        /// and the GetComponent call throws.
        /// </summary>
        public virtual List<NodeZone> GetLinkedNodes(WarfareInitNexus nexus)
        {
            List<NodeZone> res = new List<NodeZone>();

            var nodeZones = nexus.zoneManager.allNodeZones;
            // Special-index components are gathered from the children of every node zone, then
            // narrowed to this array's primary index.
            var allSpecZones = nodeZones.Select(n => n.GetComponentsInChildren<ZoneSpecialIndex>()).ToFlatList();
            var mySpecZones = allSpecZones.Where(zsi => zsi.primaryID == paIndex).ToList();

            for (int ii = 0; ii < nodes.Count; ii++)
            {
                var nodeZone = mySpecZones.Find(zsi => zsi.secondaryID == ii).GetComponent<NodeZone>();
                res.Add(nodeZone);
            }

            return res;
        }
    }
}
