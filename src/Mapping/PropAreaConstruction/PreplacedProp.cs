/*
 * Marker for a placed multi-prop. Payload equality compares its MultiPropParameters, and its
 * matrix is its transform scaled by the parameters' visualSize times overrideScale.
 */
using meldefen.Mapping.Markup.MapPaths;
using meldefen.Math3d;
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
	[ExecuteInEditMode]
	public class PreplacedProp : PreplacedPropBase, IBlockPlaceable
	{
		public MultiPropParameters parameters;
		private Vector3 visualSize;

		#region IBlockPlaceable

		bool IBlockPlaceable.IsSamePayload(IBlockPlaceable other)
		{
			var prop = other as PreplacedProp;
			if (prop == null)
				return false;
			return this.parameters == prop.parameters;
		}

		#endregion

		protected override bool isValid => parameters != null;
		public override Matrix4x4 GetTRS()
		{
			// Throws a UnityException naming the object when parameters are unset.
			if (parameters == null)
				throw new UnityException($"PreplacedProp Exception: null parameters for {gameObject.name}");
			return Matrix4x4.TRS(transform.position, transform.rotation, parameters.visualSize * overrideScale);
		}
	}
}
