/*
 * Lays slots on a square grid in unit space centred on the origin, filling a row along x before
 * stepping along z.
 */
using UnityEngine;

namespace meldefen.Formations
{
    public class BoxFormation : FormationShapeBase, IFormationShape
    {
        public BoxFormation(int capacity)
        {
            this.formationScale = Vector3.one;
            this.capacity = capacity;
        }

        protected override FormationPoint GetBasePoint(int index)
        {
            if (capacity == 1)
                return new FormationPoint();

            // Dividing by side − 1 maps grid columns to 0..1. With capacity 5, side is 3, and
            // index 4 gives column 1, row 1, which is (0.5, 0, 0.5) before the offset and (0, 0,
            // 0) after. Capacity 1 returns early because side − 1 would be zero.
            var side = Mathf.CeilToInt(Mathf.Sqrt(capacity));
            float column = index % side;
            float row = Mathf.FloorToInt(index / side);

            var gridPosition = new Vector3(column, 0f, row) / (side - 1);
            var offset = new Vector3(-0.5f, 0f, -0.5f);

            return new FormationPoint(gridPosition + offset, Quaternion.identity);
        }
    }
}
