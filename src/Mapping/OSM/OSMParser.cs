/*
 * Editor-side driver that fills the map area layers from an OSM file. ParseOSM clears all nine
 * layer transforms and prepares the scene's OSMConverter with osmFile. It then adds main roads as
 * open paths, and field, orchard, urban, farm, water and forest shapes as closed paths, each to
 * its own layer. PrepareOnly runs only the converter step.
 */
using UnityEngine;
using CsvHelper;
using System;
using System.Collections.Generic;
using meldefen.Mapping.Markup;

namespace meldefen.Mapping.OSM
{
    public partial class OSMParser : MonoBehaviour
    {
        private static SceneSingletonAccessor<OSMParser> ia = new SceneSingletonAccessor<OSMParser>();
        public static OSMParser active
        {
            get
            {
                return ia.instance;
            }
        }

        public TextAsset osmFile;

        [Header("Area Layers")]
        public HighwayArea highwayArea;
        public RoadArea roadArea;
        public FieldArea fieldArea;
        public OrchardArea orchardArea;
        public UrbanArea urbanArea_Res;
        public UrbanArea urbanArea_Ind;
        public UrbanArea farmArea;
        public WaterArea waterArea;
        public ForestArea treeArea;

        
        public void PrepareOnly()
        {
            OSMConverter.active.Prepare(osmFile);
        }
        /// <summary>
        /// Status text built from the converter's isPrepared flag.
        /// </summary>
        private string IsConverterPrepared
        {
            get
            {
                return "Converter " + ((OSMConverter.active.isPrepared) ? "prepared" : "not prepared");
            }
        }

        /// <summary>
        /// Every layer reference must be assigned; the first null one throws before the remaining
        /// layers are cleared.
        /// </summary>
        public void ClearChildren()
        {
            roadArea.transform.ClearChildrenImmediate();
            highwayArea.transform.ClearChildrenImmediate();
            fieldArea.transform.ClearChildrenImmediate();
            orchardArea.transform.ClearChildrenImmediate();
            urbanArea_Res.transform.ClearChildrenImmediate();
            urbanArea_Ind.transform.ClearChildrenImmediate();
            farmArea.transform.ClearChildrenImmediate();
            waterArea.transform.ClearChildrenImmediate();
            treeArea.transform.ClearChildrenImmediate();
        }

        public void ParseOSM()
        {
            // Clearing first stops a repeated parse from stacking new paths on top of those
            // already created.
            ClearChildren();

            var osm = OSMConverter.active;
            osm.Prepare(osmFile);

            // Only eOSMRoadTypes.Main is requested, so primary, secondary and tertiary ways go
            // into roadArea.
            AddShapes(roadArea, null, osm.GetRoadPaths(eOSMRoadTypes.Main));

            AddShapes(fieldArea, osm.GetFieldShapes(), null);
            AddShapes(orchardArea, osm.GetOrchardShapes(), null);
            // Residential, Industrial and Farm results each go to their own UrbanArea field,
            // farmArea included.
            AddShapes(urbanArea_Res, osm.GetUrbanShapes(eOSMUrbanTypes.Residential), null);
            AddShapes(urbanArea_Ind, osm.GetUrbanShapes(eOSMUrbanTypes.Industrial), null);
            AddShapes(farmArea, osm.GetUrbanShapes(eOSMUrbanTypes.Farm), null);
            AddShapes(waterArea, osm.GetWaterShapes(), null);
            AddShapes(treeArea, osm.GetForestShapes(), null);
        }

        /// <summary>
        /// Each shape becomes a closed path and each path an open path of the area; a null list
        /// adds nothing.
        /// </summary>
        private void AddShapes(MapPathHolder area, List<MShape> shapes, List<MPath> paths)
        {
            shapes?.ForEach(shape => area.AddClosedPath(shape));
            paths?.ForEach(path => area.AddOpenPath(path));
        }


    }
}
