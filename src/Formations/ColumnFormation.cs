/*
 * Places slots one behind another along local z.
 */
using UnityEngine;

namespace meldefen.Formations
{
    public class ColumnFormation : FormationShapeBase, IFormationShape
    {
        public ColumnFormation(int capacity)
        {
            this.formationScale = Vector3.one;
            this.capacity = capacity;
        }

        protected override FormationPoint GetBasePoint(int index)
        {
            // Spacing is 1/capacity, so capacity 4 gives depths 0, 0.25, 0.5 and 0.75.
            var depth = (float)index / capacity;
            return new FormationPoint(new Vector3(0f, 0f, depth), Quaternion.identity);
        }
    }
}
