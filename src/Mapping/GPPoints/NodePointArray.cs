/*
 * Editor-run graph of node points. nodes holds the vertices as child GameObjects and links holds
 * GraphEdge pairs between them. Nodes are added and removed at the end of the list, and
 * ToggleConnection switches whether a pair is linked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Mapping.GPPoints
{
    [ExecuteInEditMode]
    public class NodePointArray : AbstractPointArray<NodeMapPoint>
    {
        [SerializeField]
        public List<NodeMapPoint> nodes;
        [SerializeField]
        public List<GraphEdge<NodeMapPoint>> links;
        [SerializeField]
        public Color color;

        protected virtual void Reset()
        {
            color = Color.white;
            nodes = new List<NodeMapPoint>();
            AddPoint();
            AddPoint();
        }

        public void AddPoint()
        {
            var mp = NodeMapPoint.MakeMapPoint(Vector3.zero.RandomizeCircular(50), 20, Color.white, transform);
            nodes.Add(mp);
        }

        /// <summary>
        /// Edges in links that reference the removed node stay in place; ClearConnections is the
        /// method that drops a node's edges.
        /// </summary>
        public void RemovePoint()
        {
            if (nodes.Count > 0)
            {
                var lastPointIndex = nodes.Count - 1;
                DestroyImmediate(nodes[lastPointIndex].gameObject);
                nodes.RemoveAt(lastPointIndex);
            }
            else
                Debug.LogWarning("No points left in shape");
        }

        /// <summary>
        /// Both nodes must belong to this array, or a UnityException is thrown. An edge matched by
        /// Has is removed; otherwise a new one is added, so calling twice with the same pair
        /// restores the original state.
        /// </summary>
        public void ToggleConnection(NodeMapPoint nodeA, NodeMapPoint nodeB)
        {
            if (!nodes.Contains(nodeA) || !nodes.Contains(nodeB))
            {
                throw new UnityException("Connection failed: Connecting nodes from different networks");
            }
            var link = links.Find(c => c.Has(nodeA, nodeB));
            if (link != null)
            {
                links.Remove(link);
            }
            else
            {
                links.Add(new GraphEdge<NodeMapPoint>(nodeA, nodeB));
            }
        }

        public void ClearConnections(NodeMapPoint nodeA)
        {
            links.RemoveAll(l => l.Has(nodeA));
        }
    }
}
