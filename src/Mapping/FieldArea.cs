/*
 * Builds field areas in two passes: the main map and the farscape. The main pass picks its source
 * shapes by allowShapesOnHillTop. It then either makes one field per shape, or splits shapes into
 * plots with divider strips, optional bushes along divider paths and optional scattered trees. The
 * farscape pass always subdivides at twice the subdivision values, builds far-field meshes without
 * dividers, and scatters trees at a quarter of the density.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace meldefen.Mapping
{
	public class FieldArea : FieldAreaBase
	{
		public override string prefix { get { return "Field_"; } }
		public FieldAreaParameters parameters;

		protected override void Reset()
		{
			base.Reset();
			areaColor = Color.white;
		}

		public override List<GameObject> Generate()
		{
			List<GameObject> gos = new List<GameObject>();

			gos.AddRange(GenerateMainMap());
			gos.AddRange(GenerateFarscape());

			return gos;
		}

		protected virtual List<GameObject> GenerateMainMap()
		{
			List<GameObject> gos = new List<GameObject>();

			List<MShape> srcShapes = null;
			// The hilltop flag only picks which aggregator processing function filters the field
			// shapes.
			if (allowShapesOnHillTop)
				srcShapes = GetMShapes(AreaDataAggregator.active.ProcessFields, true, true);
			else
				srcShapes = GetMShapes(AreaDataAggregator.active.ProcessFields_NoHillTop, true, true);

			// With no shapes, nothing is generated, trees included.
			if (srcShapes.Count == 0)
			{
				return gos;
			}

			if (!parameters.subdivideFields)
			{
				// One FieldData per whole source shape, since no subdivision happens here.
				List<FieldData> fDatas = FieldData.GetFieldDatas(srcShapes.Count);
				var fdShapeMeshes = MakeFieldMeshes(srcShapes, fDatas, parameters.innerOffset);
				gos.AddRange(MakeFields(parameters.fieldMat, parameters.drapeMat, fdShapeMeshes));
			}
			else
			{
				List<MShape> fieldShapes, dividerStrips;
				List<MPath> dsPaths;
				List<FieldData> fDatas;

				SubdivideShapes(srcShapes, parameters.subdivX, parameters.subdivZ, parameters.dividerWidth, out fieldShapes, out dividerStrips, out dsPaths, out fDatas);
				var fdShapeMeshes = MakeFieldMeshes(fieldShapes, fDatas, parameters.innerOffset);
				gos.AddRange(MakeFields(parameters.fieldMat, parameters.drapeMat, fdShapeMeshes));

				// The divider blend width is dividerBlendFrac times the upper bound of
				// dividerWidth, e.g. .25 × 4 = 1.
				var dividerMeshes = MakeDividerMeshes(dividerStrips, parameters.dividerBlendFrac * parameters.dividerWidth.ceil);
				gos.AddRange(MakeDividers(dividerMeshes, parameters.dividerMat, parameters.dividerDrapeMat));

				if (parameters.bushingChance > 0)
				{
					gos.Add(GenerateSubdivBushes(dsPaths));
				}
			}


			// Trees scatter over the original source shapes, not the subdivided plots.
			if (parameters.genTrees)
			{
				gos.Add(AreaUtils.ConstructScatteredTrees(prefix + "Trees",
					parameters.treesPer100m, parameters.treeParameters, srcShapes));
			}

			return gos;
		}

		private List<GameObject> GenerateFarscape()
		{
			List<GameObject> gos = new List<GameObject>();
			var srcShapes = GetMShapes(AreaDataAggregator.active.ProcessFarFields, true, true);
			if (srcShapes.Count == 0)
			{
				return gos;
			}

			List<MShape> fieldShapes, dividerStrips;
			List<MPath> dsPaths;
			List<FieldData> fDatas;

			// Subdiv values are doubled for the farscape; the divider strips and paths returned
			// here go unused.
			SubdivideShapes(srcShapes, parameters.subdivX * 2f, parameters.subdivZ * 2f, parameters.dividerWidth, out fieldShapes, out dividerStrips, out dsPaths, out fDatas);
			var fdShapeMeshes = MakeFarFieldMeshes(fieldShapes, fDatas, parameters.innerOffset);
			gos.AddRange(MakeFields(parameters.fieldMat, parameters.drapeMat, fdShapeMeshes));

			if (parameters.genTrees)
			{
				// Density is a quarter of the main map's, e.g. 8 per 100m becomes 2.
				gos.Add(AreaUtils.ConstructScatteredTrees(prefix + "FarTrees",
					parameters.treesPer100m / 4, parameters.treeParameters, srcShapes));
			}

			return gos;
		}

		protected GameObject GenerateSubdivBushes(List<MPath> dividerStrips)
		{
			List<MPath> paths = new List<MPath>();
			for (int i = 0; i < dividerStrips.Count; i++)
			{
				// Each divider path is kept on its own draw, so with chance .3 about three in ten
				// paths get bushes.
				if (Random.value < parameters.bushingChance)
				{
					paths.Add(dividerStrips[i]);
				}
			}
			return AreaUtils.ConstructTreePaths(prefix + "DivBush", paths, parameters.bushPathStep, parameters.bushPathScatter, parameters.bushParameters, BushTRSPostProcess);
		}

		/* Distribute Post Processing */
		protected PropAreaConstruction.DistributorPoint BushTRSPostProcess(PropAreaConstruction.DistributorPoint dpt)
		{
			// A single random factor from bushScaleMod scales all axes alike.
			dpt.extraScale *= parameters.bushScaleMod.randomValue;
			return dpt;
		}
	}
}
