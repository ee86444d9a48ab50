/*
 * Builds the minimap as flat meshes from the areas held by AreaDataAggregator.active, so that
 * component's UpdateData must already have run. Land comes from the play area shape. Water, forest
 * (trees, shrubs, orchards), urban (urban areas plus map blocks) and roads are added as separate
 * layers. Each layer is unioned and meshed with its own material on the minimap layer. All
 * resulting objects are parented under a new root object, which is returned.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using meldefen.Math3d;

namespace meldefen.Mapping
{
	public class MinimapLandscape : MonoBehaviour
	{
		public Material landMat;
		public Material waterMat;
		public Material urbanMat;
		public Material forestMat;
		public Material roadMat;
		/// <summary>
		/// Offset passed to the mesh blend step for every blended layer.
		/// </summary>
		const float blendOffset = -10f;
		static SceneSingletonAccessor<MinimapLandscape> ia = new SceneSingletonAccessor<MinimapLandscape>(false);
		public static MinimapLandscape active
		{
			get {return ia.instance;}
		}
		public GameObject Generate()
		{
			var landscapeGO = new GameObject("Minimap Landscape");
			var ada = AreaDataAggregator.active;
			// Overrides each area's own open-path width with 10 for every minimap layer.
			var reqSettings = new MapPathRequestSettings(10f, true, true, true);
			var gos = new List<GameObject>();
			gos.AddRange(GenerateMinimapArea("MinimapLand", landMat, MapInfo.GetPlayAShape().AsList()));
			gos.AddRange(GenerateMinimapArea("MinimapWater", waterMat, ada.GetAllShapes(ada.waterAreas, ada.ProcessWater, reqSettings)));
			
			var forestShapes = new List<MShape>();
			// Forest-type layers are only clipped to the map, not cut by other layers.
			forestShapes.AddRange(ada.GetAllShapes(ada.treeAreas, ada.ClipToMap, reqSettings));
			forestShapes.AddRange(ada.GetAllShapes(ada.shrubAreas, ada.ClipToMap, reqSettings));
			forestShapes.AddRange(ada.GetAllShapes(ada.orchardAreas, ada.ClipToMap, reqSettings));
			gos.AddRange(GenerateMinimapArea("MinimapForest", forestMat, forestShapes));

			var urbanShapes = new List<MShape>();
			urbanShapes.AddRange(ada.GetAllShapes(ada.urbanAreas, ada.ClipToMap, reqSettings));
			// Map blocks are taken already built from the aggregator and drawn in the urban
			// colour.
			urbanShapes.AddRange(ada.blocksAsIs);
			gos.AddRange(GenerateMinimapArea("MinimapUrban", urbanMat, urbanShapes));

			var roads = ada.GetAllShapes(ada.roadAreas, ada.ProcessRoads, reqSettings);
			roads = ada.ClipToMap(roads);
			var roadsBlend = roads;
			roadsBlend.AddRange(roadsBlend);
			// Roads are meshed without the blend step, unlike the other layers.
			gos.AddRange(GenerateMinimapAreaNoBlend("MinimapRoad", roadMat, roads));

			gos.ForEach(r => r.transform.parent = landscapeGO.transform);
			landscapeGO.AddComponent<AutoHideInEditor>();
			return landscapeGO;
		}
		/// <summary>
		/// Unions the shapes, then meshes them with one blend iteration at blendOffset and no
		/// heightmap alignment. The meshes are turned into renderer objects on the minimap layer.
		/// </summary>
		List<GameObject> GenerateMinimapArea(string name, Material mat, List<MShape> mShapes)
		{
			var meshAreaConstructor = new MeshAreaConstructor();
			meshAreaConstructor.SetBlendIterations(blendOffset, 1);
			meshAreaConstructor.alignVerticesToHeightmap = eAlignMode.None;
			meshAreaConstructor.AddShapes(UnifyShapes(mShapes));

			var meshes = meshAreaConstructor.Generate();

			var meshObjectGenerator = new MeshObjectGenerator(name, GLOBALS.LAYER_MINIMAP_STATIC_BIT_OFFSET, meshes, mat);
			return meshObjectGenerator.Generate(MeshObjectGenerator.mogType.Renderer, true);
		}
		List<GameObject> GenerateMinimapAreaNoBlend(string name, Material mat, List<MShape> mShapes)
		{
			var meshAreaConstructor = new MeshAreaConstructor();
			meshAreaConstructor.alignVerticesToHeightmap = eAlignMode.None;
			meshAreaConstructor.AddShapes(UnifyShapes(mShapes));

			var meshes = meshAreaConstructor.Generate();

			var meshObjectGenerator = new MeshObjectGenerator(name, GLOBALS.LAYER_MINIMAP_STATIC_BIT_OFFSET, meshes, mat);
			return meshObjectGenerator.Generate(MeshObjectGenerator.mogType.Renderer, true);
		}
		/// <summary>
		/// Union of subject shapes only: overlapping input shapes merge into single outlines before
		/// meshing.
		/// </summary>
		protected virtual List<MShape> UnifyShapes(List<MShape> mShapes)
		{
			var clip = new ShapeClip();
			clip.AddShapes(mShapes, ClipperShapeBase.PathType.Subject);
			clip.Execute(ShapeClip.CutType.Union);
			return clip.result_mShapes;
		}
	}
}
