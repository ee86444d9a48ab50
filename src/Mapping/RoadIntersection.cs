/*
 * Records one crossing between road A and road B: the point, both paths, both crossed segments and
 * both roads' parameters. On construction it builds two short fall-in point lists along path A,
 * one for each direction of segment A. RoadIntersectionEqualityComparer treats a crossing found
 * from either road as the same, so Distinct can remove duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Math3d;
using UnityEngine;

namespace meldefen.Mapping
{
    public class RoadIntersection
    {
        public Vector3 xPoint;
        public RoadParameters roadParamsA;
        public RoadParameters roadParamsB;
        public MPath pathA;
        public MPath pathB;
        public MSegment segA;
        public MSegment segB;
        /// <summary>
        /// Holds two entries, filled by the constructor. The first heads toward segA.end and the
        /// second toward segA.start.
        /// </summary>
        public List<List<Vector3>> fallInPaths;

        public RoadIntersection(Vector3 point,
                                RoadParameters roadParamsA, MPath pathA, MSegment segA,
                                RoadParameters roadParamsB, MPath pathB, MSegment segB)
        {
            xPoint = point;
            this.roadParamsA = roadParamsA ?? throw new ArgumentNullException(nameof(roadParamsA));
            this.roadParamsB = roadParamsB ?? throw new ArgumentNullException(nameof(roadParamsB));
            this.pathA = pathA ?? throw new ArgumentNullException(nameof(pathA));
            this.pathB = pathB ?? throw new ArgumentNullException(nameof(pathB));
            this.segA = segA ?? throw new ArgumentNullException(nameof(segA));
            this.segB = segB ?? throw new ArgumentNullException(nameof(segB));
            fallInPaths = new List<List<Vector3>>();
            fallInPaths.Add(GetFallinPath(segA.start, segA.end));
            fallInPaths.Add(GetFallinPath(segA.end, segA.start));
        }

        /// <summary>
        /// Samples four points at a quarter, half, three quarters and all of step from xPoint along
        /// the direction, and snaps each to the closest point on path A. The list is then reversed,
        /// so it runs from the farthest sample to the nearest. Example: totalWidth 8 and
        /// intersectDecalLength 4 give step 8, samples at 2, 4, 6 and 8, returned in the order 8,
        /// 6, 4, 2.
        /// </summary>
        List<Vector3> GetFallinPath(Vector3 segStart, Vector3 segEnd)
        {
            List<Vector3> path = new List<Vector3>();
            // The step is half of road B's total width plus its decal length, so the samples
            // extend beyond half of road B's width.
            float step = roadParamsB.totalWidth / 2 + roadParamsB.intersectDecalLength;
            Vector3 tangent = (segEnd - segStart).normalized;

            Vector3 p_b = PathUtils.GetClosestPoint(xPoint + tangent * step * 0.25f, pathA.points);
            Vector3 p_c = PathUtils.GetClosestPoint(xPoint + tangent * step * 0.5f, pathA.points);

            path.Add(p_b);
            path.Add(p_c);

            Vector3 p_d = PathUtils.GetClosestPoint(xPoint + tangent * step * 0.75f, pathA.points);
            Vector3 p_e = PathUtils.GetClosestPoint(xPoint + tangent * step * 1.0f, pathA.points);

            path.Add(p_d);
            path.Add(p_e);

            path.Reverse();

            return path;
        }
    }

    public class RoadIntersectionEqualityComparer : IEqualityComparer<RoadIntersection>
    {
        public bool Equals(RoadIntersection b1, RoadIntersection b2)
        {
            // Two crossings are equal when their points match and the same two segments are
            // present, in either A/B order.
            if (b1.xPoint == b2.xPoint)
            {
                if ((MSegment.AreSegmentsEqual(b1.segA, b2.segA) && MSegment.AreSegmentsEqual(b1.segB, b2.segB)) ||
                    (MSegment.AreSegmentsEqual(b1.segA, b2.segB) && MSegment.AreSegmentsEqual(b1.segB, b2.segA)))
                    return true;
            }
            return false;
        }

        public int GetHashCode(RoadIntersection bx)
        {
            // Because + binds tighter than ^, this is xPoint's hash XORed with the sum of the four
            // endpoint hashes. The sum does not depend on which segment is A, which matches the
            // swapped case in Equals.
            return bx.xPoint.GetHashCode()
                   ^ bx.segA.start.GetHashCode()
                   + bx.segA.end.GetHashCode()
                   + bx.segB.start.GetHashCode()
                   + bx.segB.end.GetHashCode();
        }
    }
}
