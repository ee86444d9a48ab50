/*
 * Prop marker that picks among the variants in a PreplacedPropList. The random getters pick one
 * multi-prop or LOD entry and return it with a matrix scaled by that entry's visualSize times
 * overrideScale. GetTRS uses the list's representative size instead.
 */
using meldefen.Mapping.Markup.MapPaths;
using meldefen.Math3d;
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
	[ExecuteInEditMode]
	public class PreplacedVariableProp : PreplacedPropBase, IBlockPlaceable
	{
		public PreplacedPropList parameters;
		private Vector3 visualSize;

		#region IBlockPlaceable

		bool IBlockPlaceable.IsSamePayload(IBlockPlaceable other)
		{
			var prop = other as PreplacedVariableProp;
			if (prop == null)
				return false;
			return this.parameters == prop.parameters;
		}

		#endregion

		protected override bool isValid => parameters != null;
		public void GetRandomLODProp(out LODPropParameters prop, out Matrix4x4 trs)
		{
			// Integer Random.Range excludes the upper bound, so the index runs from 0 to Count-1;
			// with an empty list the index is 0 and the list access throws.
			var rand = Random.Range(0, parameters.lodPropVariants.Count);
			prop = parameters.lodPropVariants[rand];
			trs = Matrix4x4.TRS(transform.position, transform.rotation, prop.visualSize * overrideScale);
		}

		public void GetRandomProp(out MultiPropParameters prop, out Matrix4x4 trs)
		{
			var rand = Random.Range(0, parameters.propVariants.Count);
			prop = parameters.propVariants[rand];
			trs = Matrix4x4.TRS(transform.position, transform.rotation, prop.visualSize * overrideScale);
		}

		public override Matrix4x4 GetTRS()
		{
			// The scale comes from the list's first multi-prop, or else its first LOD prop, or
			// else zero.
			return Matrix4x4.TRS(transform.position, transform.rotation, parameters.visualSize * overrideScale);
		}
	}
}
