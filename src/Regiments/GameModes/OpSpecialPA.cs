/*
 * Groups a subset of node points under the index paIndex, labels each one in the editor, and maps
 * its entries to the built zones. GetLinkedNodes finds the zones through ZoneSpecialIndex
 * components. primaryID must equal paIndex and secondaryID the entry's position.
 */
using meldefen.Mapping.GPPoints;
using meldefen.Regiments.Zones;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class OpSpecialPA : MonoBehaviour
    {
        public string note;
        public List<NodeMapPoint> nodes;
        public int paIndex; // This is the Object Array index

        protected virtual void OnDrawGizmos()
        {
            if (nodes == null) return; // Missing assignments
            else
            {
                for (int i = 0; i < nodes.Count; i++)
                {
                    // String part
                    NodeMapPoint point = nodes[i];
                    Color color = SelectColor(point);

                    // For example, paIndex 2 and entry 0 give "SpecPA_2_0".
                    string name = $"SpecPA_{paIndex}_{i}";
                    GizmoText.DrawText(name, point.worldPos, color, 9, 0f);
                }
            }
        }

        /// <summary>
        /// Same tints as OpPA.SelectColor but without the spawn list check.
        /// </summary>
        private Color SelectColor(NodeMapPoint node)
        {
            Color redColor = Color.Lerp(Color.white, Color.red, 0.65f);
            Color blueColor = Color.Lerp(Color.white, Color.blue, 0.65f);

            InitialAllegianceComponent opc = node.GetComponent<InitialAllegianceComponent>();
            if (opc != null && opc.side == eSides.Blue)
            { return blueColor; }

            if (opc != null && opc.side == eSides.Red)
            { return redColor; }

            return Color.white;
        }

        /// <summary>
        /// The result follows the order of nodes. For each position i, Find takes the first index
        /// with secondaryID i, so duplicates resolve to the earliest in allNodeZones order.
        /// NodeZone must sit on the same GameObject as its ZoneSpecialIndex.
        /// </summary>
        public virtual List<NodeZone> GetLinkedNodes(List<NodeZone> allNodeZones)
        {
            List<NodeZone> linkedNodes = new List<NodeZone>();
            List<ZoneSpecialIndex> allIndexes = allNodeZones.Select(n => n.GetComponentsInChildren<ZoneSpecialIndex>()).ToFlatList()
                                                            .Where(zsi => zsi.primaryID == paIndex).ToList();

            for (int i = 0; i < nodes.Count; i++) // The secondary index represents the array item index.
            {
                NodeZone zone = allIndexes.Find(zsi => zsi.secondaryID == i).GetComponent<NodeZone>();
                linkedNodes.Add(zone);
            }

            return linkedNodes;
        }
    }
}
