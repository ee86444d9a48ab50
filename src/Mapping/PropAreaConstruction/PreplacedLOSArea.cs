/*
 * Box marker that gives a cover type to a region, drawn as a cyan gizmo. Two markers match as
 * payload when their cover types are equal.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using meldefen.Regiments;

namespace meldefen.Mapping.PropAreaConstruction
{
	public class PreplacedLOSArea : MonoBehaviour, IBlockPlaceable
	{
		public Vector3 size = Vector3.one;
		public eCover cover = eCover.Urban;

		public Bounds bounds => new Bounds(transform.position + Vector3.up * size.y/2f, size);

		#region IBlockPlaceable

		bool IBlockPlaceable.IsSamePayload(IBlockPlaceable other)
		{
			var areaRand = other as PreplacedLOSArea;
			if (areaRand == null)
				return false;
			return this.cover == areaRand.cover;
		}

		#endregion

		/// <summary>
		/// Copies the size of the MapBlockBounds on this object or a parent so the area spans the
		/// whole block; size stays unchanged when none is found.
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
			Visualizer.basics(eVisType.Gizmo).Bounds(bounds, Color.cyan._SwitchAlpha(0.5f));
		}
	}
}
