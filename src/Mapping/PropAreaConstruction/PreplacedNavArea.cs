/*
 * Box marker that gives a navigation type to a region, drawn as a red gizmo. Two markers match as
 * payload when their nav types are equal.
 */
using UnityEngine;
using meldefen.Regiments;

namespace meldefen.Mapping.PropAreaConstruction
{
	public class PreplacedNavArea : MonoBehaviour, IBlockPlaceable
	{
		public Vector3 size = Vector3.one;
		public eNavType navType;

		public Bounds bounds => new Bounds(transform.position + Vector3.up * size.y/2f, size);

		#region IBlockPlaceable

		bool IBlockPlaceable.IsSamePayload(IBlockPlaceable other)
		{
			var areaRand = other as PreplacedNavArea;
			if (areaRand == null)
				return false;
			return this.navType == areaRand.navType;
		}

		#endregion

		/// <summary>
		/// Takes the size of the MapBlockBounds on this object or a parent; size stays unchanged
		/// when none exists.
		/// </summary>
		void AlignToBounds()
		{
			var block = GetComponentInParent<MapBlockBounds>();
			if (block == null)
				return;
			size = block.size;
		}

		
		void OnDrawGizmos()
		{
			Visualizer.basics(eVisType.Gizmo).Bounds(bounds, Color.red._SwitchAlpha(0.5f));
		}
	}
}
