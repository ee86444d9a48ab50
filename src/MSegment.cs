/*
 * Serializable straight segment that stores its endpoints, its start-to-end vector, its length and
 * an axis-aligned bounding box, all computed once in the constructor. Static helpers compare two
 * segments regardless of direction and measure how closely they align. A segment can also be
 * turned into a two-point list or an open MPath.
 */
using System.Collections.Generic;
using meldefen.Math3d;
using UnityEngine;
namespace meldefen
{
    [System.Serializable]
    public class MSegment
    {
        /// <summary>
        /// The fields are public and are not refreshed if start or end changes later, so vector,
        /// magnitude and bounds match only the constructor's inputs.
        /// </summary>
        public Vector3 start, end;
        public float magnitude;
        [UnityEngine.HideInInspector]
        public Bounds bounds;
        
        public Vector3 vector;
        public MSegment(Vector3 start, Vector3 end)
        {
            this.start = start;
            this.end = end;
            this.vector = end - start; 
            this.magnitude = vector.magnitude;
            this.bounds = Queries.GetBounds(new List<Vector3>() { start, this.end });
            
        }

        /// <summary>
        /// Direction is ignored, so A→B equals B→A. Each endpoint of segA only needs to match some
        /// endpoint of segB under Vector3's approximate ==.
        /// </summary>
        public static bool AreSegmentsEqual(MSegment segA, MSegment segB)
        {
            return (segA.start == segB.start || segA.start == segB.end) &&
                   (segA.end == segB.start || segA.end == segB.end);
        }

        public static float Dot(MSegment segA, MSegment segB)
        {
            var vecA = segA.end - segA.start;
            var vecB = segB.end - segB.start;
            // Both vectors are normalised first, so the result is the cosine of the angle between
            // them. A zero-length segment normalises to zero and gives 0.
            return Vector3.Dot(vecA.normalized, vecB.normalized);
        }

        public List<Vector3> AsPath()
        {
            return new List<Vector3>() { start, end };
        }

        public MPath AsMPath()
        {
            return new MPath(new List<Vector3>() { start, end }, false);
        }

        public bool IsParallelTo(MSegment vecB)
        {
            // Taking the absolute value makes opposite directions (dot of -1) count as parallel
            // too. The comparison with 1 is exact.
            return Mathf.Abs(Dot(this, vecB)) == 1;
        }
    }
}
