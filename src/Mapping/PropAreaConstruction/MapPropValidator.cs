/*
 * Extends the on-map check with two more: every footprint corner must be on the map, and a box
 * around the placement must hold no water-layer collider.
 */
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
	public class MapPropValidator : BasicValidator, IValidator
	{

		protected override bool CheckValidity(Matrix4x4 trsMatrix)
		{
			if (!base.CheckValidity(trsMatrix)) return false;

			// Only the free-area box uses this height-aligned position; the corner test below uses
			// the raw translation.
			Vector3 pos = MapHeightQueries.GetAlignedPosition(trsMatrix._T(), false);
			
			if (!IsBuildingCompletelyInsideMap(trsMatrix._T(), trsMatrix._R(), trsMatrix._S().x, trsMatrix._S().z)) return false;
			if (!IsFreeArea(pos, trsMatrix._R(), trsMatrix._S() / 2)) return false;

			return true;
		}

		protected virtual bool IsBuildingCompletelyInsideMap(Vector3 pos, Quaternion rot, float width, float length)
		{
			// Corners lie a full width and length from the centre, so the tested rectangle spans
			// twice the scale: scale x 4 and z 8 with no rotation give corners at x ±4, z ±8.
			Vector3 topRight = pos + rot * (Vector3.forward * length + Vector3.right * width);
			Vector3 bottomRight = pos + rot * (-Vector3.forward * length + Vector3.right * width);
			Vector3 bottomLeft = pos + rot * (-Vector3.forward * length - Vector3.right * width);
			Vector3 topLeft = pos + rot * (Vector3.forward * length - Vector3.right * width);

			// check all vertix points are on map
			if (!MapInfo.IsPointOnMap(topRight)) return false;
			if (!MapInfo.IsPointOnMap(bottomRight)) return false;
			if (!MapInfo.IsPointOnMap(bottomLeft)) return false;
			if (!MapInfo.IsPointOnMap(topLeft)) return false;

			return true;
		}

		protected virtual bool IsFreeArea(Vector3 pos, Quaternion rot, Vector3 extents)
		{
			// The half-extents are half the scale. Any collider on the water layer inside the box
			// blocks the placement.
			bool isOverlap = Physics.CheckBox(pos, halfExtents:extents, orientation:rot, layerMask:GLOBALS.LAYER_WATER_BIT_MASK);
			
			return !isOverlap;
		}
	}
}
