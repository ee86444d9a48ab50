/*
 * Treats an area as free only when a box overlaps nothing on the water, road or prop layers. It
 * reuses TreeValidator's masks, with no per-layer flags or multipliers.
 */
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
	public class UrbanValidator : MapPropValidator, IValidator
	{
        protected override bool IsFreeArea(Vector3 pos, Quaternion rot, Vector3 extents)
        {
            return
                !Physics.CheckBox(pos, extents, rot,
                              TreeValidator.waterLayerMask |
                              TreeValidator.streetLayerMask |
                              TreeValidator.propsLayerMask);
        }
	}
}
