/*
 * Asset holding orchard settings: row decal material and width, drape material, shape offset, tree
 * distributables with scale range and scatter, and hedge and row spacing.
 */
using meldefen.Mapping.PropAreaConstruction;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Mapping
{
	[CreateAssetMenu(menuName = "Map/AreaParameters/Orchard")]
	public class OrchardAreaParameters : AreaParametersBase
	{
		public Material rowMat;
		public float rowDecalWidth = 4f;
		public Material drapeMat;

		public float shapeOffset = -2f;

		public List<IDistributable> treeParameters;

		public FloatRange treeScaleMod = new FloatRange(1f, 1f);
		public float scatter = .15f;
		public float distBetweenHedges = 7f;
		public float distBetweenRows = 10f;
	}
}
