/*
 * Spreads slots along local x, alternating sides: even indices go to +x and odd ones to −x. Each
 * pair moves further out, up to 0.5.
 */
using UnityEngine;

namespace meldefen.Formations
{
    public class LineFormation : FormationShapeBase, IFormationShape
    {
        public LineFormation(int capacity)
        {
            this.formationScale = Vector3.one;
            this.capacity = capacity;
        }

        /// <summary>
        /// Only the count changes, so the spacing of every existing index shifts with it.
        /// </summary>
        public void SetCapacity(int capacity)
        {
            this.capacity = capacity;
        }

        protected override FormationPoint GetBasePoint(int index)
        {
            if (capacity == 1)
                return new FormationPoint();

            float side = index % 2 == 0 ? 1 : -1;

            // Without this case, capacity 2 would give 0 and −0.5. This case keeps the pair
            // symmetric at ±0.5.
            if (capacity == 2)
                return new FormationPoint(new Vector3(0.5f * side, 0f, 0f), Quaternion.identity);

            var halfCapacity = capacity / 2f;
            // With capacity 5, halfCapacity is 2.5. Index 0 sits at 0, indices 1 and 2 sit at 0.2
            // on opposite sides, and indices 3 and 4 sit at 0.4.
            var t = Mathf.Ceil(index / 2f) / halfCapacity;
            var offset = Mathf.Lerp(0f, 0.5f, t);

            return new FormationPoint(new Vector3(offset * side, 0f, 0f), Quaternion.identity);
        }
    }
}
