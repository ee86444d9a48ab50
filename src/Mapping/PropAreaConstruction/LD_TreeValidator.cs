/*
 * TreeValidator adds a physics overlap test to the base validity check. It places a box at the
 * height-aligned position taken from the TRS matrix and tests it against water, road and prop
 * layers. Flags switch each layer off, and per-layer multipliers scale the box. UrbanTreeValidator
 * tests water and roads only, and ignores the flags and multipliers.
 */
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
    public class TreeValidator : BasicValidator, IValidator
    {
        internal const int waterLayerMask = GLOBALS.LAYER_WATER_BIT_MASK, propsLayerMask = GLOBALS.LAYER_MAPPROPS_BIT_MASK, streetLayerMask = GLOBALS.LAYER_ROADS_BIT_MASK;

        public bool checkWater = true, checkRoad = true, checkProps = true;

        public float waterExtentsMult = 1f;
        public float roadExtentsMult = 1f;
        public float propsExtentsMult = 1f;

        protected override bool CheckValidity(Matrix4x4 trsMatrix)
        {
            // The base check runs first and returns early, so the physics queries run only for
            // placements it already accepts.
            if (!base.CheckValidity(trsMatrix))
                return false;

            var pos = MapHeightQueries.GetAlignedPosition(trsMatrix._T());
            // The value from _S() is halved and used as the box's half extents, which is what
            // Physics.CheckBox takes.
            if (!IsFreeArea(pos, trsMatrix._R(), trsMatrix._S() / 2f))
                return false;

            return true;
        }

        protected virtual bool IsFreeArea(Vector3 pos, Quaternion rot, Vector3 extents)
        {
            // When every multiplier is the same, one CheckBox with the combined mask covers all
            // enabled layers. If every flag is off, the mask is 0, nothing can be hit, and the
            // area counts as free.
            if (waterExtentsMult == roadExtentsMult && waterExtentsMult == propsExtentsMult && roadExtentsMult == propsExtentsMult)
            {
                int mask = 0;
                if (checkWater) mask |= waterLayerMask;
                if (checkRoad) mask |= streetLayerMask;
                if (checkProps) mask |= propsLayerMask;

                return !Physics.CheckBox(pos, extents * waterExtentsMult, rot, mask);
            }

            // Each disabled check counts as not blocked. Any one hit on an enabled layer makes the
            // area occupied.
            var isWater = (checkWater) ? Physics.CheckBox(pos, extents * waterExtentsMult, rot, waterLayerMask) : false;
            var isRoad = (checkRoad) ? Physics.CheckBox(pos, extents * roadExtentsMult, rot, streetLayerMask) : false;
            var isProps = (checkProps) ? Physics.CheckBox(pos, extents * propsExtentsMult, rot, propsLayerMask) : false;

            return !(isWater || isRoad || isProps);
        }
    }

    public class UrbanTreeValidator : TreeValidator, IValidator
    {
        protected override bool IsFreeArea(Vector3 pos, Quaternion rot, Vector3 extents)
        {
            LayerMask mask =
               waterLayerMask |
                streetLayerMask;

            return !Physics.CheckBox(pos, extents, rot, mask);
        }
    }
}
