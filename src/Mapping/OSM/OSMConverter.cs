/*
 * Turns an OpenStreetMap XML file into map geometry. Prepare reads the file's bounds and indexes
 * its nodes, ways and relations into OSMRawData. Every later query reads that rawData, so Prepare
 * must run first. Area queries gather shapes for several tag pairs; urban, forest and water
 * results are merged with a clipper union, while roads, waterways, fields and orchards come back
 * unmerged. The one converter in the scene is reached through active.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace meldefen.Mapping.OSM
{
    public class OSMConverter : MonoBehaviour
    {
        /// <summary>
        /// Resolves the scene's single OSMConverter for the static active property.
        /// </summary>
        private static SceneSingletonAccessor<OSMConverter> ia = new SceneSingletonAccessor<OSMConverter>();
        public static OSMConverter active
        {
            get
            {
                return ia.instance;
            }
        }
        [HideInInspector]
        public OSMRawData rawData;
        public double LatitudeStart { get; protected set; }
        public double LatitudeEnd { get; protected set; }
        public double LongitudeStart { get; protected set; }
        public double LongitudeEnd { get; protected set; }
        /// <summary>
        /// Reads the active instance's data, so when called on another converter it reports the
        /// active one's state.
        /// </summary>
        public bool isPrepared { get { return active.rawData != null && active.rawData.nodes != null; } }
        /// <summary>
        /// Loads the XML once for the bounds and again for each of the three element dictionaries.
        /// A later call replaces both the bounds and rawData.
        /// </summary>
        public void Prepare(TextAsset osmFile)
        {
            double[] bounds = GetGeoBoundsFromOSMFile(osmFile);
            // The array order is minlat, minlon, maxlat, maxlon, so index 1 is a longitude.
            LatitudeStart = bounds[0];
            LongitudeStart = bounds[1];
            LatitudeEnd = bounds[2];
            LongitudeEnd = bounds[3];

            rawData = new OSMRawDataParser().ParseOSMFile(osmFile);
        }

        public List<MShape> GetShapesByTag(string kTag, string vTag)
        {
            return OSMUtilities.GetShapesByTag(rawData, kTag, vTag);
        }

        /// <summary>
        /// Each case collects several landuse values; for example, Farm gathers farm and farmyard
        /// shapes. An enum value with no case here leaves the list empty before Unify.
        /// </summary>
        public List<MShape> GetUrbanShapes(eOSMUrbanTypes type)
        {
            var urbanLands = new List<MShape>();
            switch (type)
            {
                case eOSMUrbanTypes.Residential:
                    urbanLands.AddRange(OSMUtilities.GetShapesByTag(rawData, "landuse", "residential"));
                    urbanLands.AddRange(OSMUtilities.GetShapesByTag(rawData, "landuse", "commercial"));
                    urbanLands.AddRange(OSMUtilities.GetShapesByTag(rawData, "landuse", "retail"));
                    break;
                case eOSMUrbanTypes.Industrial:
                    urbanLands.AddRange(OSMUtilities.GetShapesByTag(rawData, "landuse", "construction"));
                    urbanLands.AddRange(OSMUtilities.GetShapesByTag(rawData, "landuse", "industrial"));
                    break;
                case eOSMUrbanTypes.Farm:
                    urbanLands.AddRange(OSMUtilities.GetShapesByTag(rawData, "landuse", "farm"));
                    urbanLands.AddRange(OSMUtilities.GetShapesByTag(rawData, "landuse", "farmyard"));
                    break;
            }
            return Unify(urbanLands);
        }

        /// <summary>
        /// Forest combines landuse=forest and natural=wood shapes before the union.
        /// </summary>
        public List<MShape> GetForestShapes()
        {
            var response = OSMUtilities.GetShapesByTag(rawData, "landuse", "forest");
            response.AddRange(OSMUtilities.GetShapesByTag(rawData, "natural", "wood"));
            return Unify(response);
        }

        /// <summary>
        /// Unlike forest and water, farmland and allotments shapes are returned without a union, so
        /// overlapping shapes stay separate.
        /// </summary>
        public List<MShape> GetFieldShapes()
        {
            var response = OSMUtilities.GetShapesByTag(rawData, "landuse", "farmland");
            response.AddRange(OSMUtilities.GetShapesByTag(rawData, "landuse", "allotments"));
            return response;
        }

        public List<MShape> GetOrchardShapes()
        {
            var response = OSMUtilities.GetShapesByTag(rawData, "landuse", "vineyard");
            response.AddRange(OSMUtilities.GetShapesByTag(rawData, "landuse", "orchard"));
            return response;
        }

        public List<MShape> GetWaterShapes()
        {
            var response = OSMUtilities.GetShapesByTag(rawData, "natural", "water");
            return Unify(response);
        }

        public List<MPath> GetWaterways()
        {
            List<MPath> response = new List<MPath>();
            response.AddRange(OSMUtilities.GetWaysByTag(rawData, "waterway", "river"));
            response.AddRange(OSMUtilities.GetWaysByTag(rawData, "waterway", "canal"));
            response.AddRange(OSMUtilities.GetWaysByTag(rawData, "waterway", "stream"));
            return response;
        }

        /// <summary>
        /// Freeway maps to motorway and trunk, Main to primary, secondary and tertiary, and Streets
        /// to residential; any other value gives an empty list.
        /// </summary>
        public List<MPath> GetRoadPaths(eOSMRoadTypes type)
        {
            var paths = new List<MPath>();
            switch (type)
            {
                case eOSMRoadTypes.Freeway:
                    paths.AddRange(OSMUtilities.GetWaysByTag(rawData, "highway", "motorway"));
                    paths.AddRange(OSMUtilities.GetWaysByTag(rawData, "highway", "trunk"));
                    break;
                case eOSMRoadTypes.Main:
                    paths.AddRange(OSMUtilities.GetWaysByTag(rawData, "highway", "primary"));
                    paths.AddRange(OSMUtilities.GetWaysByTag(rawData, "highway", "secondary"));
                    paths.AddRange(OSMUtilities.GetWaysByTag(rawData, "highway", "tertiary"));
                    break;
                case eOSMRoadTypes.Streets:
                    paths.AddRange(OSMUtilities.GetWaysByTag(rawData, "highway", "residential"));
                    break;
            }

            return paths;
        }

        
        /// <summary>
        /// Relies on rawData from Prepare; an unknown id returns false and sets path to null.
        /// </summary>
        public bool TryGetWayByID(string id, out MPath path)
        {
            XmlNode way;
            if (OSMUtilities.TryGetWayByID(id, rawData.ways, out way))
            {
                path = OSMUtilities.MakePathFromWay(way.ChildNodes, rawData.nodes);
                return true;
            }
            else
            {
                path = null;
                return false;
            }
        }


        /// <summary>
        /// Adds every shape as a clip path and runs a union, so overlapping shapes come back as
        /// merged outlines.
        /// </summary>
        private List<MShape> Unify(List<MShape> mShapes)
        {
            ShapeClip shapeClip = new ShapeClip();
            shapeClip.AddShapes(mShapes, ClipperShapeBase.PathType.Clip);
            shapeClip.Execute(ShapeClip.CutType.Union);

            return shapeClip.result_mShapes;
        }

        private double[] GetGeoBoundsFromOSMFile(TextAsset osmFile)
        {
            double[] response = new double[4];

            var doc = new XmlDocument();
            // A null resolver stops LoadXml from fetching external DTDs or entities.
            doc.XmlResolver = null;
            doc.LoadXml(osmFile.text);
            // Only the first bounds element is used; if there is none, boundsNode is null and the
            // next line throws.
            var boundsNode = doc.GetElementsByTagName("bounds")[0];
            response[0] = boundsNode.Attributes["minlat"].Value.ToDouble();
            response[1] = boundsNode.Attributes["minlon"].Value.ToDouble();
            response[2] = boundsNode.Attributes["maxlat"].Value.ToDouble();
            response[3] = boundsNode.Attributes["maxlon"].Value.ToDouble();

            return response;
        }

        
    }
}
