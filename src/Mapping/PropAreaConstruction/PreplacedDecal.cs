/*
 * Marker for a decal placed along a closed path. Two markers carry the same payload when their
 * parameters fields compare equal.
 */
using meldefen.Mapping.Markup.MapPaths;
using meldefen.Math3d;
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
	[ExecuteInEditMode]
	public class PreplacedDecal : MonoBehaviour, IBlockPlaceable
	{
		public PreplacedDecalParameters parameters;
		public MapClosedPath path;
		public bool debugDraw = false;

		protected Mesh pathMesh;

		#region IBlockPlaceable

		bool IBlockPlaceable.IsSamePayload(IBlockPlaceable other)
		{
			var decal = other as PreplacedDecal;
			if (decal == null)
				return false;
			return this.parameters == decal.parameters;
		}

		#endregion
	}
}
