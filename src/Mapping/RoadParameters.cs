/*
 * Asset holding road geometry and materials: widths, segment length, angle limit, intersection
 * decal sizes and marking and blend distances.
 */
using UnityEngine;

namespace meldefen.Mapping
{
	[CreateAssetMenu(menuName = "Map/AreaParameters/Road")]
	public class RoadParameters : AreaParametersBase
	{
		/// <summary>
		/// Computed on each read, e.g. the defaults 6 + 2 give 8.
		/// </summary>
		public float totalWidth { get { return mainWidth + edgeWidth; } }

		public Material material;
		public Material bkgMaterial;
		public Material intersectionMat;
		public Material markingsMat;
		
		public float mainWidth = 6f;
		public float edgeWidth = 2f;
		public float segLength = 10f;
		public float maxAngleDiff = 5f;

		public float intersectDecalExtraWidth = 2f;
		public float intersectDecalLength = 3f;
		public float markingExclusionDist = 10f;
		public float endBlendLength = 3f;

		public Material drapeMat;
	}
}
