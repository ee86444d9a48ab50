/*
 * Uses fixed, hand-placed point sets for capacities 1 to 6. Each preset point goes through
 * RandomizeCircular with 0.08 once, at construction, and the results are stored. Every later
 * GetPoint therefore reuses the same values for this instance. Capacity 5 takes the first five
 * points of the six-point set. For a capacity outside 1 to 6, no case matches and points is left
 * unassigned.
 */
using UnityEngine;

namespace meldefen.Formations
{
    public class PltPresetFormation : FormationShapeBase, IFormationShape
    {
        public Vector3[] points;

        /// <summary>
        /// Set 3 has two points in front (+z) and one behind. Set 4 has the four corners of a
        /// square. Set 6 has a centre pair at ±0.33 on x and four corners at ±0.66.
        /// </summary>
        static readonly Vector3[]
            preset1 = new Vector3[] { Vector3.zero },
            preset2 = new Vector3[] { new Vector3(-0.5f, 0f, 0f), new Vector3(0.5f, 0f, 0f) },
            preset3 = new Vector3[] { new Vector3(-0.5f, 0f, 0.5f), new Vector3(0.5f, 0f, 0.5f), new Vector3(0f, 0f, -0.5f) },
            preset4 = new Vector3[] { new Vector3(-0.5f, 0f, 0.5f), new Vector3(0.5f, 0f, 0.5f), new Vector3(0.5f, 0f, -0.5f), new Vector3(-0.5f, 0f, -0.5f) },
            preset6 = new Vector3[] { new Vector3(0.33f, 0f, 0f), new Vector3(-0.33f, 0f, 0f), new Vector3(-0.66f, 0f, -0.66f),
                new Vector3(0.66f, 0f, 0.66f), new Vector3(0.66f, 0f, -0.66f), new Vector3(-0.66f, 0f, 0.66f), };

        public PltPresetFormation(int capacity)
        {
            this.formationScale = Vector3.one;
            this.capacity = capacity;

            switch (capacity)
            {
                case 1:
                    points = MakePoints(preset1, this.capacity, 0.08f);
                    break;
                case 2:
                    points = MakePoints(preset2, this.capacity, 0.08f);
                    break;
                case 3:
                    points = MakePoints(preset3, this.capacity, 0.08f);
                    break;
                case 4:
                    points = MakePoints(preset4, this.capacity, 0.08f);
                    break;
                case 5:
                    points = MakePoints(preset6, this.capacity, 0.08f);
                    break;
                case 6:
                    points = MakePoints(preset6, this.capacity, 0.08f);
                    break;
            }
        }

        /// <summary>
        /// Copies only the first capacity entries, so the preset must hold at least that many. This
        /// is why capacity 5 can use the six-point set.
        /// </summary>
        Vector3[] MakePoints(Vector3[] preset, int capacity, float rng01)
        {
            var newPoints = new Vector3[capacity];

            for (int i = 0; i < capacity; i++)
            {
                newPoints[i] = preset[i].RandomizeCircular(rng01);
            }

            return newPoints;
        }

        protected override FormationPoint GetBasePoint(int index)
        {
            // Reads the stored array directly, so an index at or beyond its length throws
            // IndexOutOfRangeException.
            return new FormationPoint(points[index], Quaternion.identity);
        }
    }
}
