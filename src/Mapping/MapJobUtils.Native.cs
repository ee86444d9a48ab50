using Unity.Collections;
using Unity.Jobs;
using UnityEngine;

namespace meldefen.Mapping
{
    public static class MapJobUtils
    {
        /// <summary>
        /// Returns true if point lies within path defined in XZ plane
        /// </summary>
        public static bool IsPointInPathXZ(this Vector3 testPoint, NativeArray<Vector3> path, int pathLength)
        {
            // Even-odd ray crossing test on X and Z only; Y is ignored. The half-open z comparison
            // counts a vertex lying on the ray once, and the division is reached only when the two
            // z values differ.
            var c = false;
            // j starts at the last point so the closing edge from last to first is tested; the
            // path need not repeat its first point.
            var j = pathLength - 1;
            for (var i = 0; i < pathLength; i++)
            {
                var pi = path[i];
                var pj = path[j];

                if ((pi.z < testPoint.z && pj.z >= testPoint.z) || (pj.z < testPoint.z && pi.z >= testPoint.z))
                {
                    //if point is within path
                    if (pi.x + (testPoint.z - pi.z) / (pj.z - pi.z) * (pj.x - pi.x) < testPoint.x)
                    {
                        c = !c;
                    }
                }
                j = i;
            }
            return c;
        }

        public static bool IsPointCloseToPath(this Vector3 testPoint, float checkDist, NativeArray<Vector3> path, int pathLength)
        {
            // Unlike the inside test, this checks open segments only, so the last-to-first edge is
            // skipped. A path shorter than 2 points returns false.
            for (var i = 0; i < pathLength - 1; i++)
            {
                var pi = path[i];
                var pj = path[i + 1];

                if (Math3d.Queries.DistancePointToLineSegment(pi, pj, testPoint) < checkDist)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Because jobs do not support out parameters or reference types, we use this struct
        /// as a container for length and array
        /// </summary>
        public struct PointArrayNativeData
        {
            /// <summary>
            /// count may be smaller than points.Length when the array is over-allocated; readers
            /// must use count.
            /// </summary>
            public NativeArray<Vector3> points;
            public int count;

            public PointArrayNativeData(NativeArray<Vector3> points)
            {
                this.points = points;
                count = points.Length;
            }

            public PointArrayNativeData(NativeArray<Vector3> points, int count)
            {
                this.points = points;
                this.count = count;
            }

            public void Dispose()
            {
                points.Dispose();
            }
        }
    }
}
