/*
 * Collects every map area of each kind in the scene and turns them into shape lists, some kept as
 * the areas give them and some with other layers cut out. UpdateData must run before any Process
 * method, because those methods read the shape fields it fills. Inside UpdateData the order
 * matters: each processed list is built only after the lists it subtracts exist. Each Process
 * method clips a shape list to bounds and then subtracts a fixed sequence of layers through
 * CutShape. The result is a non-overlapping stack of map layers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using meldefen.Math3d;
using Sirenix.OdinInspector;
using meldefen.Mapping.Markup;


namespace meldefen.Mapping
{
	public class AreaDataAggregator : SerializedMonoBehaviour
	{
		[HideInInspector]
		public BkgArea bkgArea;
		[HideInInspector]
		public List<RoadArea> roadAreas;
		[HideInInspector]
		public List<HighwayArea> highwayAreas;
		[HideInInspector]
		public List<WaterArea> waterAreas;
		[HideInInspector]
		public List<FieldArea> fieldAreas;
		[HideInInspector]
		public List<MeadowArea> meadowAreas;
		[HideInInspector]
		public List<ForestClearingArea> clearingAreas;
		[HideInInspector]
		public List<UrbanArea> urbanAreas;
		[HideInInspector]
		public List<ForestArea> treeAreas;
		[HideInInspector]
		public List<ShrubArea> shrubAreas;
		[HideInInspector]
		public List<HedgeArea> hedgeAreas;
		[HideInInspector]
		public List<OrchardArea> orchardAreas;
		[HideInInspector]
		public List<HaystackFieldArea> haystackAreas;
		[HideInInspector]
		public List<MountainArea> mountainAreas;
		[HideInInspector]
		public List<HillArea> hillAreas;
		[HideInInspector]
		public List<MapBlockArea> mapBlockAreas;
		[HideInInspector]
		public List<PowerlineArea> powerlineAreas;
		[HideInInspector]
		public List<MShape> bkgShapes;
		[HideInInspector]
		public List<MShape> bigDecalShapes;
		[HideInInspector]
		public List<MShape> roadShapes;
		[HideInInspector]
		public List<MShape> waterShapes;
		[HideInInspector]
		public List<MShape> treeShapes;
		[HideInInspector]
		public List<MShape> urbanShapes;
		[HideInInspector]
		public List<MShape> mountainShapes;
		[HideInInspector]
		public List<MShape> hillCutShapes_Tight;
		[HideInInspector]
		public List<MShape> hillCutShapes_Wide;
		[HideInInspector]
		public List<MShape> hillActualSlopeShapes;
		[HideInInspector]
		public List<MShape> hillTopShapes;
		[HideInInspector]
		public List<MShape> treeShapesAsIs;
		[HideInInspector]
		public List<MShape> treeSecondaryShapesAsIs;
		[HideInInspector]
		public List<MShape> urbanShapesAsIs;
		[HideInInspector]
		public List<MShape> fieldShapesAsIs;
		[HideInInspector]
		public List<MShape> blocksAsIs;
		[HideInInspector]
		public List<MShape> clearingShapes;

		/// <summary>
		/// Scene singleton; other code reaches this component through active.
		/// </summary>
		static SceneSingletonAccessor<AreaDataAggregator> ia = new SceneSingletonAccessor<AreaDataAggregator>(false);
		public static AreaDataAggregator active
		{
			get {return ia.instance;}
		}

		/// <summary>
		/// Rebuilds every area list and shape list from the current scene; call it again after
		/// areas change, since the Process methods read only the stored fields.
		/// </summary>
		public void UpdateData()
		{
			// Requires at least one BkgArea in the scene, otherwise the indexer throws; any
			// further background areas are ignored.
			bkgArea = AreaBase.GetAllAreasOnScene<BkgArea>()[0];

			roadAreas = AreaBase.GetAllAreasOnScene<RoadArea>();
			highwayAreas = AreaBase.GetAllAreasOnScene<HighwayArea>();
			waterAreas = AreaBase.GetAllAreasOnScene<WaterArea>();
			fieldAreas = AreaBase.GetAllAreasOnScene<FieldArea>();
			clearingAreas = AreaBase.GetAllAreasOnScene<ForestClearingArea>();
			meadowAreas = AreaBase.GetAllAreasOnScene<MeadowArea>();
			haystackAreas = AreaBase.GetAllAreasOnScene<HaystackFieldArea>();
			urbanAreas = AreaBase.GetAllAreasOnScene<UrbanArea>();
			treeAreas = AreaBase.GetAllAreasOnScene<ForestArea>();
			shrubAreas = AreaBase.GetAllAreasOnScene<ShrubArea>();
			hedgeAreas = AreaBase.GetAllAreasOnScene<HedgeArea>();
			orchardAreas = AreaBase.GetAllAreasOnScene<OrchardArea>();
			hillAreas = AreaBase.GetAllAreasOnScene<HillArea>();
			mountainAreas = AreaBase.GetAllAreasOnScene<MountainArea>();
			mapBlockAreas = MapBlockArea.GetAllAreasOnScene<MapBlockArea>();

			powerlineAreas = AreaBase.GetAllAreasOnScene<PowerlineArea>();

			// Clipped shapes
			hillCutShapes_Tight = hillAreas.Select(a => a.GetADACutSlopeShapes(3f)).ToFlatList();
			// The tight cut uses 3f and the wide cut uses 10f. The wide list is subtracted from
			// forest and secondary trees. The tight list is subtracted from urban areas, fields,
			// clearings and far fields.
			hillCutShapes_Wide = hillAreas.Select(a => a.GetADACutSlopeShapes(10f)).ToFlatList();
			hillActualSlopeShapes = hillAreas.Select(a => a.GetSlope()).ToFlatList();
			hillTopShapes = hillAreas.Select(a => a.GetInnerShapes(0)).ToFlatList();
			mountainShapes = mountainAreas.Select(a => a.GetMShapes(null)).ToFlatList();
			// The AsIs lists pass a null processor, so they keep the area shapes unclipped and
			// uncut. They are then used as cutters for lower layers.
			treeShapesAsIs = this.GetAllShapes(treeAreas, null);
			urbanShapesAsIs = this.GetAllShapes(urbanAreas, null);
			blocksAsIs = mapBlockAreas.Select(a => a.GetBlockShapes()).ToFlatList();
			fieldShapesAsIs = this.GetAllShapes(fieldAreas, null);
			// Field, haystack and meadow shapes are merged into one list.
			fieldShapesAsIs.AddRange(this.GetAllShapes(haystackAreas, null));
			fieldShapesAsIs.AddRange(this.GetAllShapes(meadowAreas, null));
			waterShapes = waterAreas.Select(a => a.GetOuterShapes()).ToFlatList();
			roadShapes = this.GetAllShapes(roadAreas, ProcessRoads);
			roadShapes.AddRange(this.GetAllShapes(highwayAreas, ProcessRoads));
			// ProcessUrban needs hillCutShapes_Tight and mountainShapes, which are already filled
			// above.
			urbanShapes = this.GetAllShapes(urbanAreas, ProcessUrban);
			treeShapes = this.GetAllShapes(treeAreas, ProcessForest);
			// Orchard, hedge and shrub shapes are kept unprocessed in one list. ProcessFields and
			// ProcessClearings use this list to cut away secondary tree cover.
			treeSecondaryShapesAsIs = new List<MShape>();
			treeSecondaryShapesAsIs.AddRange(this.GetAllShapes(orchardAreas, null));
			treeSecondaryShapesAsIs.AddRange(this.GetAllShapes(hedgeAreas, null));
			treeSecondaryShapesAsIs.AddRange(this.GetAllShapes(shrubAreas, null));
			// Clearings are built after every list that ProcessClearings subtracts, and before
			// ProcessFields can cut them out of fields.
			clearingShapes = this.GetAllShapes(clearingAreas, ProcessClearings);

			// The background is built last because it subtracts water, the actual hill slopes and
			// mountains.
			bkgShapes = ProcessBkg(bkgArea.GetMShapes());
		}
		/// <summary>
		/// Clips to the playable bounds when usePlayBounds is true, and to the full map bounds
		/// otherwise.
		/// </summary>
		public List<MShape> ClipToMap(List<MShape> subj, bool usePlayBounds = false)
		{
			subj = usePlayBounds ? MapInfo.ClipShapeByPlayBounds(subj) : MapInfo.ClipShapeByBounds(subj);
			return subj;
		}
		/// <summary>
		/// Clips only to the farscape; usePlayBounds has no effect here.
		/// </summary>
		public List<MShape> ClipToFarscape(List<MShape> subj, bool usePlayBounds = false)
		{
			subj = SceneFarscape.ClipShapeToFarscape(subj);
			return subj;
		}
		/// <summary>
		/// Background is clipped, then water, hill slopes and mountains are removed in turn.
		/// </summary>
		public List<MShape> ProcessBkg(List<MShape> subj, bool usePlayBounds = false)
		{
			subj = ClipToMap(subj, usePlayBounds);
			subj = CutShape(subj, waterShapes);
			subj = CutShape(subj, hillActualSlopeShapes);
			subj = CutShape(subj, mountainShapes);
			return subj;
		}
		public List<MShape> ProcessRoads(List<MShape> subj, bool usePlayBounds = false)
		{
			return ClipToMap(subj, usePlayBounds);
		}
		public List<MShape> ProcessWater(List<MShape> subj, bool usePlayBounds = false)
		{
			return ClipToMap(subj, usePlayBounds);
		}
		/// <summary>
		/// Clips to the map, then delegates the layer cuts to ProcessForest_Base.
		/// </summary>
		public List<MShape> ProcessForest(List<MShape> subj, bool usePlayBounds = false)
		{
			subj = ClipToMap(subj, usePlayBounds);
			subj = ProcessForest_Base(subj, false);
			return subj;
		}
		/// <summary>
		/// Trees on hills keep hill and mountain ground. Only water, roads and map blocks are
		/// removed.
		/// </summary>
		public List<MShape> ProcessHillTrees(List<MShape> subj, bool usePlayBounds = false)
		{
			subj = ClipToMap(subj, usePlayBounds);
			subj = CutShape(subj, waterShapes);
			subj = CutShape(subj, roadShapes);
			subj = CutShape(subj, blocksAsIs);
			return subj;
		}
		/// <summary>
		/// Removes water, the wide hill cut, mountains, roads and map blocks, in that order.
		/// </summary>
		public List<MShape> ProcessForest_Base(List<MShape> subj, bool usePlayBounds = false)
		{
			subj = ClipToMap(subj, usePlayBounds);
			subj = CutShape(subj, waterShapes);
			subj = CutShape(subj, hillCutShapes_Wide);
			subj = CutShape(subj, mountainShapes);
			subj = CutShape(subj, roadShapes);
			subj = CutShape(subj, blocksAsIs);
			return subj;
		}
		/// <summary>
		/// Also subtracts treeShapesAsIs, so shrubs, hedges and orchards never overlap forest.
		/// </summary>
		public List<MShape> ProcessSecondaryTrees(List<MShape> subj, bool usePlayBounds = false)
		{
			subj = ClipToMap(subj, usePlayBounds);
			subj = CutShape(subj, waterShapes);
			subj = CutShape(subj, treeShapesAsIs);
			subj = CutShape(subj, roadShapes);
			subj = CutShape(subj, blocksAsIs);
			subj = CutShape(subj, hillCutShapes_Wide);
			subj = CutShape(subj, mountainShapes);
			return subj;
		}
		public List<MShape> ProcessUrban(List<MShape> subj, bool usePlayBounds = false)
		{
			subj = ClipToMap(subj, usePlayBounds);
			subj = CutShape(subj, hillCutShapes_Tight);
			subj = CutShape(subj, mountainShapes);
			return subj;
		}
		/// <summary>
		/// The same cuts as ProcessFields, with hill tops also removed.
		/// </summary>
		public List<MShape> ProcessFields_NoHillTop(List<MShape> subj, bool usePlayBounds = false)
		{
			subj = ProcessFields(subj, usePlayBounds);
			subj = CutShape(subj, hillTopShapes);
			return subj;
		}
		/// <summary>
		/// Subtracts every layer that sits above fields, ending with clearings, so fields and
		/// clearings do not overlap.
		/// </summary>
		public List<MShape> ProcessFields(List<MShape> subj, bool usePlayBounds = false)
		{
			subj = ClipToMap(subj, usePlayBounds);
			subj = CutShape(subj, waterShapes);
			subj = CutShape(subj, urbanShapesAsIs);
			subj = CutShape(subj, blocksAsIs);
			subj = CutShape(subj, roadShapes);
			subj = CutShape(subj, treeSecondaryShapesAsIs);
			subj = CutShape(subj, treeShapesAsIs);
			subj = CutShape(subj, hillCutShapes_Tight);
			subj = CutShape(subj, mountainShapes);
			subj = CutShape(subj, clearingShapes);
			return subj;
		}
		/// <summary>
		/// The same cuts as ProcessFields except the final clearing cut; clearingShapes is being
		/// built from this result.
		/// </summary>
		public List<MShape> ProcessClearings(List<MShape> subj, bool usePlayBounds = false)
		{
			subj = ClipToMap(subj, usePlayBounds);
			subj = CutShape(subj, waterShapes);
			subj = CutShape(subj, urbanShapesAsIs);
			subj = CutShape(subj, blocksAsIs);
			subj = CutShape(subj, roadShapes);
			subj = CutShape(subj, treeSecondaryShapesAsIs);
			subj = CutShape(subj, treeShapesAsIs);
			subj = CutShape(subj, hillCutShapes_Tight);
			subj = CutShape(subj, mountainShapes);
			return subj;
		}
		/// <summary>
		/// Starts from the farscape clip instead of the map bounds, and skips the clearing cut.
		/// </summary>
		public List<MShape> ProcessFarFields(List<MShape> subj, bool usePlayBounds = false)
		{
			subj = SceneFarscape.ClipShapeToFarscape(subj);
			subj = CutShape(subj, waterShapes);
			subj = CutShape(subj, urbanShapesAsIs);
			subj = CutShape(subj, blocksAsIs);
			subj = CutShape(subj, roadShapes);
			subj = CutShape(subj, treeSecondaryShapesAsIs);
			subj = CutShape(subj, treeShapesAsIs);
			subj = CutShape(subj, hillCutShapes_Tight);
			subj = CutShape(subj, mountainShapes);
			return subj;
		}
		/// <summary>
		/// Boolean difference: subj minus the union of cut. With an empty cut list the same subj
		/// instance is returned untouched. For example, a forest square overlapping a lake comes
		/// back with the lake part removed.
		/// </summary>
		public List<MShape> CutShape(List<MShape> subj, List<MShape> cut)
		{
			if (cut.Count == 0)
				return subj;
			
			var sc = new ShapeClip();
			sc.AddShapes(subj, ClipperShapeBase.PathType.Subject);
			sc.AddShapes(cut, ClipperShapeBase.PathType.Clip);
			sc.Execute(ShapeClip.CutType.Diff);
			return sc.result_mShapes;
		}
		/// <summary>
		/// Concatenates the open paths of all areas in list order.
		/// </summary>
		public List<MPath> GetAllOpenPaths<T>(List<T> areas) where T : AreaBase
		{
			var paths = new List<MPath>();
			areas.ForEach(a => 
				{
					paths.AddRange(a.GetOpenPaths());
				});
			return paths;
		}

		/// <summary>
		/// Each area gets its own request settings built from its own open-path width, so wide and
		/// narrow path areas keep their widths.
		/// </summary>
		public List<MShape> GetAllShapes<T>(List<T> areas, MapPathProcessFunc mapShapeProcessFunc = null) where T : AreaBase
		{
			var shapes = new List<MShape>();
			foreach (var a in areas)
			{
				var reqSettings = new MapPathRequestSettings(a.GetOpenPathWidth(), true, true, false);
				shapes.AddRange(a.GetMShapes(mapShapeProcessFunc, reqSettings));
			}

			return shapes;
		}
		
		/// <summary>
		/// Uses one shared request settings object for every area, instead of each area's own
		/// width.
		/// </summary>
		public List<MShape> GetAllShapes<T>(List<T> areas, MapPathProcessFunc mapShapeProcessFunc, MapPathRequestSettings reqSettings) where T : AreaBase
		{
			var autoshapes = new List<MShape> ();
			areas.ForEach (a => 
				{
					autoshapes.AddRange (a.GetMShapes (mapShapeProcessFunc, reqSettings));
				});

			return autoshapes;
		}
	}
}
