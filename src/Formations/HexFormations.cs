/*
 * HexFormation puts slots on concentric rings around the origin, `parts` slots per ring, each ring
 * 0.5 further out, with no slot at the centre unless capacity is 1. InfSquadFormation reuses the
 * box grid. MechSquadFormation uses the rings but sizes each ring from capacity.
 */
using UnityEngine;

namespace meldefen.Formations
{
    public class HexFormation : FormationShapeBase, IFormationShape
    {
        public HexFormation(int capacity)
        {
            this.formationScale = Vector3.one;
            this.capacity = capacity;
        }

        protected virtual int parts => 6;

        protected override FormationPoint GetBasePoint(int index)
        {
            if (capacity == 1)
                return new FormationPoint();

            // With 6 parts, index 7 is on ring 2 at radius 1.0, rotated 60° because 7 % 6 is 1.
            var circle = 1 + Mathf.FloorToInt(index / parts);
            var currRadius = 0.5f * circle;

            Vector3 formPosition = Vector3.forward * currRadius;
            formPosition = Quaternion.Euler(0, (360f / parts) * (index % parts), 0) * formPosition;

            return new FormationPoint(formPosition, Quaternion.identity);
        }
    }

    public class InfSquadFormation : BoxFormation, IFormationShape
    {
        public InfSquadFormation(int capacity) : base(capacity) { }
    }

    public class MechSquadFormation : HexFormation, IFormationShape
    {
        public MechSquadFormation(int capacity) : base(capacity) { }

        /// <summary>
        /// Capacity 3 still gives 4 slots per ring, and capacity 20 is capped at 12.
        /// </summary>
        protected override int parts => Mathf.Clamp(capacity, 4, 12);
    }
}
