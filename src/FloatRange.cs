/*
 * Serializable float interval with a checked constructor, random sampling, a midpoint, scaling,
 * membership, edge-distance and lerp helpers. Both operators build their result through the
 * constructor, so every range they produce is checked for floor <= ceil. A default-initialised
 * struct skips that check and holds (0, 0).
 */
using UnityEngine;
namespace meldefen
{
    [System.Serializable]
    public struct FloatRange {
        public float floor;
        public float ceil;

        public static FloatRange from(float val)
        {
            return new FloatRange(val, val);
        }
        
        public FloatRange(float floor, float ceil)
        {
            // Equal ends are allowed, giving the single-value range that from() builds.
            if (ceil < floor)
                throw new System.Exception("Invalid Range: ceiling < floor");
            this.floor = floor;
            this.ceil = ceil;
        }

        public float randomValue
        {
            // Unity's float Random.Range can return either end, floor or ceil.
            get{ return Random.Range(floor, ceil); }   
        }
        
        public float average
        {
            get{ return (floor + ceil) / 2; }   
        }
        
        /// <summary>
        /// A negative multiplier swaps the order of the ends, so (1, 3) * -1 becomes (-1, -3) and
        /// the constructor throws. Division by a negative number behaves the same way.
        /// </summary>
        public static FloatRange operator *(FloatRange range, float mult)
        {
            return new FloatRange(range.floor * mult, range.ceil * mult);
        }
        
        public static FloatRange operator / (FloatRange range, float div)
        {
            return new FloatRange(range.floor / div, range.ceil / div);
        }

        public bool IsInRange(float value)
        {
            // Half-open: floor is inside and ceil is not, so for (0, 10) IsInRange(10) is false.
            return (value < ceil) && value >= floor;
        }

        public float DistanceTo(float value)
        {
            var distToCeil = Mathf.Abs(ceil - value);
            var distToFloor = Mathf.Abs(floor - value);
            return Mathf.Min(distToCeil, distToFloor);
        }

        public float ClosestEdge(float value)
        {
            var distToCeil = Mathf.Abs(ceil - value);
            var distToFloor = Mathf.Abs(floor - value);

            // On a tie, as at the midpoint, ceil wins: for (0, 10), ClosestEdge(5) returns 10.
            if (distToCeil <= distToFloor)
                return ceil;
            return floor;
        }

        public float Lerp(float t, bool reverse = false)
        {
            // Mathf.Lerp clamps t to 0..1, so t = 1.5 still returns ceil, or floor when reverse is
            // set.
            return reverse ? Mathf.Lerp(ceil, floor, t) : Mathf.Lerp(floor, ceil, t);
        }
        
        /// <summary>
        /// Mathf.InverseLerp clamps its result, so values outside the range map to 0 or 1. With
        /// reverse, ceil maps to 0 and floor maps to 1.
        /// </summary>
        public float InverseLerp(float t, bool reverse = false)
        {
            return reverse 
                ? Mathf.InverseLerp(ceil, floor, t) 
                : Mathf.InverseLerp(floor, ceil, t);
        }
        
    }
}
