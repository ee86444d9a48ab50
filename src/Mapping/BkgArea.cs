/*
 * Background terrain area. GetMShapes returns the full map shape or the play-area shape,
 * optionally run through a processing function. Generate builds the terrain mesh from the
 * aggregator's collected background shapes, not from GetMShapes. It creates renderer and collider
 * objects with a terrain reaction controller, plus drape objects over the same meshes.
 */
using meldefen.Regiments;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Mapping
{
	public class BkgArea : AreaBase
	{
		public override string prefix { get { return "Bkg_"; } }
		public BkgAreaParameters parameters;

		protected override void Reset()
		{
			areaColor = Color.red;
		}

		public override List<MShape> GetMShapes(MapPathProcessFunc mapShapeProcessFunc, MapPathRequestSettings settings)
		{
			// settings.usePlayBounds chooses between the play-area shape and the whole map shape,
			// wrapped as a one-item list.
			var res = settings.usePlayBounds ? MapInfo.GetPlayAShape().AsList() : MapInfo.GetAShape().AsList();
			if (mapShapeProcessFunc != null)
			{
				res = mapShapeProcessFunc(res, false);
			}
			return res;
		}

		public override List<GameObject> Generate()
		{
			List<GameObject> gos = new List<GameObject>();
			var mac = new MeshAreaConstructor();
			// Extra tessellation of 64 is applied before the meshes are generated.
			mac.SetExtraTesselation(64f);
			mac.AddShapes(AreaDataAggregator.active.bkgShapes);
			var meshes = mac.Generate();

			var mog = new MeshObjectGenerator(prefix + "Mesh", GLOBALS.LAYER_TERRAIN_BIT_OFFSET, meshes, parameters.areaMat);
			var mogGos = mog.Generate(MeshObjectGenerator.mogType.Both, true);
			AddTerrainReaction(mogGos);
			gos.AddRange(mogGos);

			// The drape reuses the terrain meshes, so it matches their outline.
			gos.AddRange(AreaUtils.GenerateDrape(prefix, meshes, parameters.drapeMat));
			return gos;
		}

		private void AddTerrainReaction(List<GameObject> gos)
		{
			foreach (var go in gos)
			{
				// Every generated object shares one parameters.terrReactionParams reference.
				var tr = go.AddComponent<TerrainReactionController>();
				tr.parameters = parameters.terrReactionParams;
			}
		}
	}
}
