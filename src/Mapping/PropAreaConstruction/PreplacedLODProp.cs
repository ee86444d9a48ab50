/*
 * Marker for a placed LOD prop. Its payload matches another PreplacedLODProp, subclasses included,
 * with equal parameters, and its matrix comes from its transform.
 */
using meldefen.Mapping.Markup.MapPaths;
using meldefen.Math3d;
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
	[ExecuteInEditMode]
	public class PreplacedLODProp : PreplacedPropBase, IBlockPlaceable
	{
		public LODPropParameters parameters;
		protected int crossFadeStartID;
		protected int crossFadeEndID;
		protected int crossFadeDistanceID;
		protected Vector3 visualSize;

		#region IBlockPlaceable

		bool IBlockPlaceable.IsSamePayload(IBlockPlaceable other)
		{
			var prop = other as PreplacedLODProp;
			if (prop == null)
				return false;
			return parameters == prop.parameters;
		}

		#endregion

		protected override bool isValid => parameters != null;
		public override Matrix4x4 GetTRS()
		{
			// Scale is visualSize times overrideScale; for example, (2,4,2) with 0.5 gives
			// (1,2,1).
			return Matrix4x4.TRS(transform.position, transform.rotation, parameters.visualSize * overrideScale);
		}
	}
}
