/*
 * Arranges slots along three arms 120° apart. index % 3 picks the arm and index / 3 picks the step
 * outward. The radius is scaled so the outermost step sits at 0.5.
 */
using UnityEngine;

namespace meldefen.Formations
{
    public class YFormation : FormationShapeBase, IFormationShape
    {
        public YFormation(int capacity)
        {
            this.formationScale = Vector3.one;
            this.capacity = capacity;
        }

        protected override FormationPoint GetBasePoint(int index)
        {
            if (capacity == 1)
                return new FormationPoint();

            var circle = 1 + Mathf.FloorToInt(index / 3);
            // With capacity 6, each step is 0.25, so index 4 is on arm 1 (120°) at radius 0.5.
            var currRadius = (1f / Mathf.Ceil(capacity / 3f))*0.5f * circle;

            Vector3 formPosition = Vector3.forward * currRadius;
            formPosition = Quaternion.Euler(0, 120 * (index % 3), 0) * formPosition;
            return new FormationPoint(formPosition, Quaternion.identity);
        }
    }
}
