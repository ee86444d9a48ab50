/*
 * Serializable integer interval with a checked constructor, random sampling with and without the
 * top end, a fractional midpoint, inclusive membership and edge-distance helpers.
 */
using UnityEngine;
namespace meldefen
{
    [System.Serializable]
    public struct IntRange {
        public int floor;
        public int ceil;
        
        public static IntRange from(int val)
        {
            return new IntRange(val, val);
        }
        
        public IntRange(int floor, int ceil)
        {
            if (ceil < floor)
                throw new System.Exception("Invalid Range: ceiling < floor");
            this.floor = floor;
            this.ceil = ceil;
        }

        public int randomValue
        {
            // Unity's integer Random.Range excludes its maximum, so (1, 3) yields 1 or 2. When
            // floor equals ceil, it returns floor.
            get{ return Random.Range(floor, ceil); }   
        }
        
        public float average
        {
            // Dividing by 2f keeps the fraction: (1, 2) averages to 1.5.
            get{ return (floor + ceil) / 2f; }   
        }
        
        public int randomInclCeil
        {
            // Adding 1 to the maximum makes ceil reachable: (1, 3) yields 1, 2 or 3.
            get{ return Random.Range(floor, ceil + 1); }   
        }

        public bool Contains(int value)
        {
            // Inclusive at both ends, unlike the half-open float IsInRange.
            return (value <= ceil) && value >= floor;
        }

        public int DistanceTo(int value)
        {
            var distToCeil = Mathf.Abs(ceil - value);
            var distToFloor = Mathf.Abs(floor - value);
            return Mathf.Min(distToCeil, distToFloor);
        }

        public int ClosestEdge(int value)
        {
            var distToCeil = Mathf.Abs(ceil - value);
            var distToFloor = Mathf.Abs(floor - value);

            // Ties go to ceil: for (0, 4), ClosestEdge(2) returns 4.
            if (distToCeil <= distToFloor)
                return ceil;
            return floor;
        }
    }
}
