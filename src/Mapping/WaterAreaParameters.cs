/*
 * Asset holding water area settings: surface, bottom, caustics and drape materials, depth, slope
 * and tessellation values, height noise, and terrain reaction parameters. It also holds options
 * for trees along the shore paths, inner trees spread over the area, and scaled props on the water
 * surface.
 */
using meldefen.Mapping.PropAreaConstruction;
using meldefen.Regiments;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Mapping
{
	[CreateAssetMenu(menuName = "Map/AreaParameters/Water")]
	public class WaterAreaParameters : AreaParametersBase
	{
		public float waterYOffset = -0.5f;
		public float farscapeReoffset = -8f;
		public Material waterMat;
		public Material bottomMat;
		public Material causticsMat;
		public Material drapeMat;
		public Material drapeCut;
		public bool isLandPassable;
		public float slopeLength = 10f;
		public float slopeBlend = 5f;
		public float bottomHeight = -20f;
		public float extraTessStep = 10f;

		[Space(3)]
		public float heightNoiseVal = -2f;

		public float perlinStep = 10f;

		public TerrainReactionParameters terrReactionParams;

		[Header("Trees")]
		public bool genTrees = true;
		/// <summary>
		/// FloatRange matches the step type that AreaUtils.ConstructTreePaths takes.
		/// </summary>
		public FloatRange treePathStep = new FloatRange(8, 16f);
		public float treePathScatter = 2f;
		public List<IDistributable> treeParameters;

		public bool genInnerTrees = false;
		/// <summary>
		/// The inner-tree step and disturbance match the float inputs of AreaUtils' regular area
		/// distribution.
		/// </summary>
		[Range(5f, 50f)]
		public float InnerTreesDistribStep = 25f;
		[Range(0f, 2f)]
		public float InnerTreesDisturb01 = .8f;
		[Header("Water Surface Props")]
		public bool genWaterProps = false;
		[Range(5f, 25f)]
		public float waterPropDistribStep = 10f;
		[Range(0f, 2f)]
		public float waterPropDisturb01 = .8f;
		/// <summary>
		/// Default bounds of 1 to 2 allow props up to double size.
		/// </summary>
		public FloatRange waterPropScaleMod = new FloatRange(1f, 2f);
		public List<IDistributable> waterPropParameters;
	}
}
