/*
 * Helpers for reading raw OpenStreetMap XML. They turn node latitude and longitude into map-space
 * positions, build MPaths from a way's "nd" references, filter elements by tag key and value, and
 * detect area-type relations. GetShapesByTag combines relations that pass both the tag filter and
 * the type check, converted by OSMRelationParser, with closed ways that carry the tag. Position
 * conversion reads the active OSMConverter's latitude and longitude bounds and MapInfo's size and
 * offsets, so these must be set before any path is built. OSMWayVisualizer draws a single way,
 * chosen by id, as a gizmo.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using meldefen.Mapping.Parceling;
using UnityEngine;

namespace meldefen.Mapping.OSM
{
    public static class OSMUtilities
    {
        /// <summary>
        /// Mercator-projects the start corner, the end corner and the node. The node's distance
        /// from the start corner is then scaled so the start-to-end span equals MapInfo width and
        /// length, and finally shifted by MapInfo's offsets. The y value stays 0.
        /// </summary>
        public static Vector3 GetNodePositionInMapSpace(XmlNode osmNode)
        {
            Vector3 nodePositionInMapSpace = default(Vector3);

            double xPosInMapScale = MercatorProjection.lonToX(OSMConverter.active.LongitudeStart);
            double zPosInMapScale = MercatorProjection.latToY(OSMConverter.active.LatitudeStart);
            double x = MercatorProjection.lonToX(OSMConverter.active.LongitudeEnd);
            double y = MercatorProjection.latToY(OSMConverter.active.LatitudeEnd);

            double xFromStart = MercatorProjection.lonToX(osmNode.Attributes["lon"].Value.ToFloat()) - xPosInMapScale;
            double zFromStart = MercatorProjection.latToY(osmNode.Attributes["lat"].Value.ToFloat()) - zPosInMapScale;
            // Only the magnitude of the scale is used, through Mathf.Abs below. Example: if start
            // x projects to 0 and end x to 2 with width 1000, xScale is -500 and is used as 500,
            // so a node projecting to 1 lands at 500 minus xOffset.
            double xScale = MapInfo.width / (xPosInMapScale - x);
            double zScale = MapInfo.length / (zPosInMapScale - y);
            nodePositionInMapSpace.x = (float) xFromStart * Mathf.Abs((float) xScale) - MapInfo.xOffset;
            nodePositionInMapSpace.z = (float) zFromStart * Mathf.Abs((float) zScale) - MapInfo.zOffset;

            return nodePositionInMapSpace;
        }

        public static MPath MakePathFromWay(XmlNodeList wayNodes, Dictionary<string, XmlNode> allNodes)
        {
            List<Vector3> points = new List<Vector3>();

            foreach (XmlNode node in wayNodes)
            {
                // Only childless "nd" elements are read. A reference missing from allNodes is
                // skipped silently, so the path can have fewer points than the way lists.
                if (node.Name == "nd" && !node.HasChildNodes)
                {
                    if (allNodes.TryGetValue(node.Attributes["ref"].Value, out XmlNode osmNode))
                    {
                        points.Add(OSMUtilities.GetNodePositionInMapSpace(osmNode));
                    }
                }
            }

            return new MPath(points);
        }

        /// <summary>
        /// Uses the same filtering as MakePathFromWay but returns the referenced XML nodes, in way
        /// order, instead of positions.
        /// </summary>
        public static List<XmlNode> GetNodesFromWay(XmlNodeList wayChildXmlNodes, Dictionary<string, XmlNode> allOsmNodes)
        {
            List<XmlNode> nodes = new List<XmlNode>();
            foreach (XmlNode child in wayChildXmlNodes)
            {
                if (child.Name == "nd" && !child.HasChildNodes)
                {
                    if (allOsmNodes.TryGetValue(child.Attributes["ref"].Value, out XmlNode node))
                    {
                        nodes.Add(node);
                    }
                }
            }

            return nodes;
        }

        public static bool TryGetWayByID(string id, Dictionary<string, XmlNode> allWays, out XmlNode way)
        {
            return allWays.TryGetValue(id, out way);
        }

        public static List<MShape> GetShapesByTag(OSMRawData data, string kTag = null, string vTag = null)
        {
            Dictionary<string, XmlNode> nodes = data.nodes;
            Dictionary<string, XmlNode> ways = data.ways;
            Dictionary<string, XmlNode> relations = data.relations;

            List<MShape> resultMShapes = new List<MShape>();

            // A relation is converted only if it has a tag matching kTag and vTag, and also a type
            // tag naming an area kind.
            foreach (var relation in relations)
            {
                XmlNodeList childXmlNodes = relation.Value.ChildNodes;
                if (!FitsTag(childXmlNodes, kTag, vTag))
                {
                    continue;
                }

                if (!IsMultyPoly(childXmlNodes))
                {
                    continue;
                }

                if (OSMRelationParser.TryConvertRelationMShapes(childXmlNodes, data, out MPack pack))
                {
                    resultMShapes.AddRange(pack.shapes);
                }
            }

            // Ways are taken only when closed, because allowOpen is false here. Each closed way
            // becomes a shape without holes.
            List<MPath> waysByTag = GetWaysByTag(data, kTag, vTag, true, false);

            resultMShapes.AddRange(waysByTag.Select(p => new MShape(p)));

            return resultMShapes;
        }


        public static List<MPath> GetWaysByTag(OSMRawData data, string kTag, string vTag, bool allowClosed = true, bool allowOpen = true)
        {
            Dictionary<string, XmlNode> nodes = data.nodes;
            Dictionary<string, XmlNode> ways = data.ways;

            List<MPath> wayPath = new List<MPath>();

            foreach (var way in ways)
            {
                XmlNodeList childXmlNode = way.Value.ChildNodes;

                // The first matching tag child adds the path. A way with two matching tags is
                // therefore added only once.
                foreach (XmlNode cNode in childXmlNode)
                {
                    if (!FitsTag(cNode, kTag, vTag))
                    {
                        continue;
                    }

                    // The path is built from the way's full child list, which holds both the tags
                    // and the "nd" references, not from the tag element alone.
                    MPath path = MakePathFromWay(childXmlNode, nodes);

                    // Continuing moves on to the next tag child. That child rebuilds the same path
                    // and gets the same result, so in effect the way is dropped.
                    if (!path.isValid)
                    {
                        continue;
                    }
                    if ((path.isClosed && !allowClosed) || (!path.isClosed && !allowOpen))
                    {
                        continue;
                    }

                    wayPath.Add(path);
                    break;
                }
            }

            return wayPath;
        }


        /// <summary>
        /// True as soon as any child element matches. A list with no tag elements never matches.
        /// </summary>
        public static bool FitsTag(XmlNodeList elementContents, string kTag, string vTag)
        {
            foreach (XmlNode node in elementContents)
            {
                if (FitsTag(node, kTag, vTag))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A null or empty kTag or vTag acts as a wildcard. With both empty, any "tag" element
        /// matches.
        /// </summary>
        public static bool FitsTag(XmlNode childNode, string kTag, string vTag)
        {
            if (childNode.Name == "tag")
            {
                if (kTag.IsNullOrEmpty() || childNode.Attributes["k"].Value == kTag)
                {
                    if (vTag.IsNullOrEmpty() || childNode.Attributes["v"].Value == vTag)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public static bool IsMultyPoly(XmlNodeList elementContents)
        {
            foreach (XmlNode node in elementContents)
            {
                if (IsMultyPoly(node))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Accepts only a "type" tag whose value is multipolygon, boundary, site or land_area.
        /// </summary>
        public static bool IsMultyPoly(XmlNode childNode)
        {
            if (childNode.Name == "tag" && childNode.Attributes["k"].Value == "type")
            {
                if (childNode.Attributes["v"].Value == "multipolygon" ||
                    childNode.Attributes["v"].Value == "boundary" ||
                    childNode.Attributes["v"].Value == "site" ||
                    childNode.Attributes["v"].Value == "land_area")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Throws a UnityException if either node lacks an id attribute. Otherwise it compares the
        /// id strings exactly.
        /// </summary>
        public static bool IsEqualByID(XmlNode nodeA, XmlNode nodeB)
        {
            if (nodeA.Attributes["id"] == null)
            {
                throw new UnityException(nodeA + " has no ID attribute");
            }

            if (nodeB.Attributes["id"] == null)
            {
                throw new UnityException(nodeB + " has no ID attribute");
            }

            return nodeA.Attributes["id"].Value == nodeB.Attributes["id"].Value;
        }
    }

    /// <summary>
    /// An editor helper that draws the way named by id in green while show is set.
    /// </summary>
    public class OSMWayVisualizer : MonoBehaviour
    {
        public string id = "";
        public bool show = true;

        void OnDrawGizmos()
        {
            if (!show)
            {
                return;
            }

            // Drawing waits until the converter has prepared its data, because the way lookup
            // depends on it.
            if (!OSMConverter.active.isPrepared)
            {
                return;
            }

            if (OSMConverter.active.TryGetWayByID(id, out MPath path))
            {
                Visualizer.basics(eVisType.Gizmo).Path(path, Color.green);
            }
        }
    }
}
