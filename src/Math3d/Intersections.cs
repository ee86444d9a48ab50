using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Math3d
{
    public static class Intersections
    {
        /// <summary>
        /// Calculates the line between two planes - returns false if no valid intersection is found 
        /// </summary>
        /// <returns><c>true</c>if valid intersection is found, <c>false</c> othervise.</returns>
        public static bool PlanePlaneIntersection(out Vector3 linePoint, out Vector3 lineVec, Vector3 plane1Normal, Vector3 plane1Position, Vector3 plane2Normal, Vector3 plane2Position)
        {
            linePoint = Vector3.zero;
            lineVec = Vector3.zero;

            //We can get the direction of the line of intersection of the two planes by calculating the 
            //cross product of the normals of the two planes. Note that this is just a direction and the line
            //is not fixed in space yet. We need a point for that to go with the line vector.
            lineVec = Vector3.Cross(plane1Normal, plane2Normal);

            //Next is to calculate a point on the line to fix it's position in space. This is done by finding a vector from
            //the plane2 location, moving parallel to it's plane, and intersecting plane1. To prevent rounding
            //errors, this vector also has to be perpendicular to lineDirection. To get this vector, calculate
            //the cross product of the normal of plane2 and the lineDirection.      
            Vector3 ldir = Vector3.Cross(plane2Normal, lineVec);

            // For unit normals this equals the squared sine of the angle between the planes, so
            // the 0.006 limit rejects planes within about 4.4 degrees of parallel. Both outputs
            // are then zero.
            float denominator = Vector3.Dot(plane1Normal, ldir);

            //Prevent divide by zero and rounding errors by requiring a minimal angle between plane normals
            if (Mathf.Abs(denominator) > 0.006f)
            {
                Vector3 plane1ToPlane2 = plane1Position - plane2Position;
                // t is how far along ldir from plane2Position the point travels to reach plane1.
                // lineVec is not normalized.
                float t = Vector3.Dot(plane1Normal, plane1ToPlane2) / denominator;
                linePoint = plane2Position + t * ldir;

                return true;
            }
            //output not valid
            else
            {
                return false;
            }


        }

        /// <summary>
        /// Calculates the intersection of a Unity Plane defined by its normal and origin Position with a line defined by origin and direction. Return false if no valid intersection is found
        /// </summary>
        public static bool LinePlaneIntersection(out Vector3 intersection, Vector3 linePoint, Vector3 lineVec, Vector3 planeNormal, Vector3 planePoint)
        {
            intersection = Vector3.zero;

            float length;
            float dotNumerator;
            float dotDenominator;

            dotNumerator = Vector3.Dot(planePoint - linePoint, planeNormal);
            dotDenominator = Vector3.Dot(lineVec, planeNormal);

            // Only an exact zero is rejected, so a nearly parallel line still returns true with a
            // far-off point.
            if (dotDenominator != 0f)
            {
                // length is the t for which linePoint + t * lineVec lies on the plane. It can be
                // negative, because the line runs both ways.
                length = dotNumerator / dotDenominator;

                //used this line to get vector of required length
                Vector3 n = lineVec * length;
                intersection = linePoint + n;
                return true;
            }
            else
            {
                //output not valid
                return false;
            }
        }

        /// <summary>
        /// Calculates the intersection point of two lines. Returns false if the lines are parallel or do not meet.
        /// </summary>
        /// <returns><c>true</c> if the lines intersect.</returns>
        /// <param name="intersection">Intersection.</param>
        /// <param name="linePoint1">Line point1.</param>
        /// <param name="lineVec1">Line vec1.</param>
        /// <param name="linePoint2">Line point2.</param>
        /// <param name="lineVec2">Line vec2.</param>
        public static bool LineLineIntersection(out Vector3 intersection, Vector3 linePoint1, Vector3 lineVec1, Vector3 linePoint2, Vector3 lineVec2)
        {
            Vector3 lineVec3 = linePoint2 - linePoint1;
            Vector3 crossVec1and2 = Vector3.Cross(lineVec1, lineVec2);
            Vector3 crossVec3and2 = Vector3.Cross(lineVec3, lineVec2);

            // The first test needs a near-zero triple product, so the lines are coplanar. The
            // second needs a non-zero cross, so they are not parallel. Both limits are absolute
            // and depend on the input lengths as well as the angles.
            if (Mathf.Abs(Vector3.Dot(lineVec3, crossVec1and2)) < 0.0001f && crossVec1and2.sqrMagnitude > 0.0001f)
            {
                // s is the multiple of lineVec1 from linePoint1 to the crossing. It is not limited
                // to any range.
                float s = Vector3.Dot(crossVec3and2, crossVec1and2) / crossVec1and2.sqrMagnitude;
                intersection = linePoint1 + lineVec1 * s;
                return true;
            }
            else
            {
                intersection = Vector3.zero;
                return false;
            }

        }

        /// <summary>
        /// Raycast on XZ plane, tell where ray hit.
        /// </summary>
        public static bool RayGroundPlaneIntersection(out Vector3 intersection, Ray ray)
        {
            Plane groundPlane = new Plane(Vector3.up, 0f); //the general horizontal plane on y = 0f
            return RayPlaneIntersection(out intersection, ray, groundPlane);
        }

        public static bool RayPlaneIntersection(out Vector3 intersection, Ray ray, Plane plane)
        {
            intersection = Vector3.zero;
            float rayDistance;
            // Plane.Raycast is false when the ray is parallel or the plane lies behind its origin.
            // intersection then stays zero.
            if (plane.Raycast(ray, out rayDistance))
            {
                intersection = ray.GetPoint(rayDistance);
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool AreLineSegmentsCrossing(Vector3 pointA1, Vector3 pointA2, Vector3 pointB1, Vector3 pointB2)
        {
            Vector3 lineVecA = pointA2 - pointA1;
            Vector3 lineVecB = pointB2 - pointB1;

            // The closest points are taken on the infinite lines through the segments.
            if (!Queries.ClosestPointsOnTwoLines(out Vector3 closestPointA, out Vector3 closestPointB,
                pointA1, lineVecA.normalized, pointB1, lineVecB.normalized))
            {
                return false;
            }

            int pAonWhichLineSide = Queries.PointOnWhichSideOfLineSegment(pointA1, pointA2, closestPointA);
            int pBonWhichLineSide = Queries.PointOnWhichSideOfLineSegment(pointB1, pointB2, closestPointB);

            // Both closest points must give 0 from PointOnWhichSideOfLineSegment. The gap between
            // the two closest points is not checked.
            return (pAonWhichLineSide == 0 && pBonWhichLineSide == 0);

        }

        public static bool LineLineIntersection_XZ_Only(Vector3 L1_start, Vector3 L1_end, Vector3 L2_start, Vector3 L2_end, out Vector3 intersection)
        {
            intersection = Vector3.zero;

            //Line1 represented as a1x + b1y = c1
            float a1 = L1_end.z - L1_start.z;
            float b1 = L1_start.x - L1_end.x;
            float c1 = a1 * (L1_start.x) + b1 * (L1_start.z);

            //Line2 represented as a2x + b2y = c2
            float a2 = L2_end.z - L2_start.z;
            float b2 = L2_start.x - L2_end.x;
            float c2 = a2 * (L2_start.x) + b2 * (L2_start.z);

            // Zero only when the lines are parallel in XZ. This is an exact compare.
            float determinant = a1 * b2 - a2 * b1;

            if (determinant == 0)
            {
                //no intersection
                return false;
            }
            else
            {
                // Cramer's rule. Y is set to 0 whatever the inputs' heights. Example: (0,0)-(4,0)
                // against (2,-1)-(2,1) gives a1=0, b1=-4, c1=0, a2=2, b2=0, c2=4, determinant 8,
                // point (2,0,0). The point lies on both lines, so being within segment length of
                // both ends of each segment puts it on both segments, ends included.
                intersection = new Vector3((b2 * c1 - b1 * c2) / determinant, 0f,
                    (a1 * c2 - a2 * c1) / determinant);
                
                //clamp
                if (L1_start.XZDistTo(intersection) <= L1_start.XZDistTo(L1_end)
                    && L1_end.XZDistTo(intersection) <= L1_start.XZDistTo(L1_end)
                    &&
                    L2_start.XZDistTo(intersection) <= L2_start.XZDistTo(L2_end)
                    && L2_end.XZDistTo(intersection) <= L2_start.XZDistTo(L2_end)
                    )
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
        }

        /// <summary>
        /// The crosses use only X and Z. The returned point takes its Y from p1 + t*r, along the p
        /// segment. Touching at an endpoint counts. A collinear overlap returns true but leaves
        /// intersection at zero, and its overlap test uses 3D dot products, so Y enters there.
        /// Mathf.Epsilon is the smallest positive float, so the parallel tests are effectively
        /// exact.
        /// </summary>
        public static bool SegmentSegmentIntersection(Vector3 p1, Vector3 p2, Vector3 q1, Vector3 q2, out Vector3 intersection, bool considerCollinearOverlapAsIntersect = true)
        {
            intersection = new Vector3();

            var r = p2 - p1;
            var s = q2 - q1;
            var rxs = KLVCross(r, s);
            var qpxr = KLVCross((q1 - p1), r);

            // If r x s = 0 and (q1 - p1) x r = 0, then the two lines are collinear
            if (Mathf.Abs(rxs) < Mathf.Epsilon && Mathf.Abs(qpxr) < Mathf.Epsilon)
            {
                // 1. If either  0 <= (q1 - p1) * r <= r * r or 0 <= (p1 - q1) * s <= * s
                // then the two lines are overlapping,
                if (considerCollinearOverlapAsIntersect)
                    if ((0 <= Vector3.Dot((q1 - p1), r) && Vector3.Dot((q1 - p1), r) <= Vector3.Dot(r, r)) || (0 <= Vector3.Dot((p1 - q1), s) && Vector3.Dot((p1 - q1), s) <= Vector3.Dot(s, s)))
                        return true;

                // 2. If neither 0 <= (q1 - p1) * r = r * r nor 0 <= (p1 - q1) * s <= s * s
                // then the two lines are collinear but disjoint.
                // No need to implement this expression, as it follows from the expression above.
                return false;
            }

            // 3. If r x s = 0 and (q1 - p1) x r != 0, then the two lines are parallel and non-intersecting.
            if (Mathf.Abs(rxs) < Mathf.Epsilon && Mathf.Abs(qpxr) >= Mathf.Epsilon)
                return false;

            // t = (q - p) x s / (r x s)
            var t = KLVCross((q1 - p1), s) / rxs;

            // u = (q - p) x r / (r x s)

            var u = KLVCross((q1 - p1), r) / rxs;

            // 4. If r x s != 0 and 0 <= t <= 1 and 0 <= u <= 1
            // the two line segments meet at the point p + t r = q + u s.
            if (Mathf.Abs(rxs) >= Mathf.Epsilon && (0 <= t && t <= 1) && (0 <= u && u <= 1))
            {
                // We can calculate the intersection point using either t or u.
                intersection = p1 + (r * t);

                // An intersection was found.
                return true;
            }

            // 5. Otherwise, the two line segments are not parallel but do not intersect.
            return false;
        }

        public static bool SegmentSegmentIntersection(MSegment segmentA, MSegment segmentB, out Vector3 intersection,  bool collinearOverlapAsIntersect = true)
        {
            intersection = Vector3.zero;

            // The XZ bounds check only skips the exact test. On any false result intersection is
            // zero.
            if (!segmentA.bounds.IntersectsXZ(segmentB.bounds))
            {
                return false;
            }

            return SegmentSegmentIntersection(segmentA.start, segmentA.end, segmentB.start, segmentB.end, out intersection, collinearOverlapAsIntersect);
        }

        public static bool SegmentPathIntersection(MSegment segment, MPath path, out Vector3 intersection, bool isPathClosed = true)
        {
            intersection = Vector3.zero;
            
            if (!segment.bounds.IntersectsXZ(path.bounds))
            {
                return false;
            }

            // Returns the first edge hit in point order, not the hit nearest to segment.start.
            for (int i = 0; i < path.IterCount; i++)
            {
                int next = i + 1;

                var p1 = path.points[i];
                // The modulo wraps the last index to point 0, which closes the path when IterCount
                // equals Count.
                var p2 = path.points[next % path.Count];

                var isIntersect = Intersections.SegmentSegmentIntersection(segment.start, segment.end, p1, p2,
                     out intersection, true);

                if (isIntersect)
                {
                    return true;
                }
            }

            return false;
        }

        public static bool SegmentShapeIntersection(MSegment segment, MShape mShape, out Vector3 intersection)
        {
            intersection = Vector3.zero;
        
            var paths = mShape.GetPaths();
            // Paths are tried in order and the first hit wins. intersection is zero on false.
            for (int i = 0; i < paths.Count; i++)
            {
                var isInter = SegmentPathIntersection(segment, paths[i], out intersection, true);

                if (isInter)
                {
                    return true;
                }
            }
        
            return false; 
        }
        


        /// <summary>
        /// 2D cross product on XZ, equal to -(a x b).y. Example: a=(1,0,0), b=(0,0,1) gives 1;
        /// swapped gives -1; parallel gives 0.
        /// </summary>
        public static float KLVCross(Vector3 a, Vector3 b)
        {
            return (a.x * b.z) - (a.z * b.x);
        }

        public static bool IsPathPathIntersection(MPath mPathA, MPath mPathB)
        {
            var pathASegments = mPathA.GetSegments();
            var pathBSegmenst = mPathB.GetSegments();

            if (!mPathA.bounds.IntersectsXZ(mPathB.bounds))
            {
                return false; // ----->
            }

            // Every segment pair is tested, n times m, each with its own bounds rejection. The
            // loop returns at the first hit.
            for (int i = 0; i < pathASegments.Count; i++)
            {
                for (int j = 0; j < pathBSegmenst.Count; j++)
                {
                    var isInter = SegmentSegmentIntersection(pathASegments[i], pathBSegmenst[j], out var intsPoint, 
                        true);

                    if (isInter)
                    {
                        return true; // ----->
                    }

                }
            }

            return false;
        }

        public static List<Vector3> PathPathIntersection(MPath mPathA, MPath mPathB)
        {
            var pathASegments = mPathA.GetSegments();
            var pathBSegmenst = mPathB.GetSegments();

            var intersections = new List<Vector3>();

            if (!mPathA.bounds.IntersectsXZ(mPathB.bounds))
            {
                return intersections; // ----->
            }

            for (int i = 0; i < pathASegments.Count; i++)
            {
                for (int j = 0; j < pathBSegmenst.Count; j++)
                {
                    var isInter = SegmentSegmentIntersection(pathASegments[i], pathBSegmenst[j], out var intsPoint,
                        true);

                    // Every hit is kept and duplicates are not removed. A crossing at a shared
                    // vertex can be found by both adjacent segments, and a collinear overlap adds
                    // Vector3.zero.
                    if (isInter)
                    {
                        intersections.Add(intsPoint);
                    }

                }
            }

            return intersections;
        }
        public static List<Vector3> PathShapeIntersection(MPath mPath, MShape mShape)
        {
            var intersections = new List<Vector3>();
            var paths = mShape.GetPaths();

            for (int i = 0; i < paths.Count; i++)
            {
                var finterInts = PathPathIntersection(mPath, paths[i]);
                // Results are appended outline by outline, in path order.
                intersections.AddRange(finterInts);
            }

            return intersections;
        }

        
        public static bool IsPathShapeIntersection(MPath mPath, MShape mShape)
        {
            var paths = mShape.GetPaths();

            for (int i = 0; i < paths.Count; i++)
            {
                if (IsPathPathIntersection(mPath, paths[i]))
                {
                    return true;
                }
            }

            return false;
        }

        //fast bound check for path bounds
        public static bool PathBoundsIntersection(MPath path, Bounds bounds)
        {
            return PathBoundsIntersection(path.points, bounds, path.isClosed);
        }

        public static bool PathBoundsIntersection(List<Vector3> path, Bounds bounds, bool isPathClosed = true)
        {

            // Closed paths add the edge from the last point back to the first. An empty path has
            // no edges and returns false. A single point on a closed path gives one edge from the
            // point to itself.
            int edgeCount = isPathClosed ? path.Count : path.Count - 1;

            for (int i = 0; i < edgeCount; i++)
            {
                var pointA = path[i % path.Count];
                var pointB = path[(i + 1) % path.Count];

                if (Checks.SegmentOverlapsBounds(pointA, pointB, bounds))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool ShapeBoundsIntersection(MShape mShape, Bounds bounds)
        {
            var paths = mShape.GetPaths();

            for (int i = 0; i < paths.Count; i++)
            {
                // Uses each path's own isClosed flag.
                if (PathBoundsIntersection(paths[i], bounds))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool LineCircleIntersectionXZ(Vector3 center, float radius, Vector3 lineA, Vector3 lineB)
        {
            float lineX = lineB.x - lineA.x;
            float lineZ = lineB.z - lineA.z;

            // a t^2 + b t + c = 0 holds for points lineA + t*(lineB - lineA) on the circle. t is
            // unbounded, so this tests the infinite line.
            float a = lineX * lineX + lineZ * lineZ;
            float b = 2 * (lineX * (lineA.x - center.x) + lineZ * (lineA.z - center.z));
            float c = (lineA.x - center.x) * (lineA.x - center.x) + (lineA.z - center.z) * (lineA.z - center.z) - (radius * radius);

            float discriminant = b * b - 4 * a * c;

            // a near zero means A and B coincide in XZ, which returns false even inside the
            // circle. Example: center at origin, radius 1, line (-2,0,0.5) to (2,0,0.5) gives
            // a=16, b=-16, c=3.25, discriminant 48, so true.
            if (a <= 0.0000001 || discriminant < 0)
            {
                return false;
            }


            return true;
        }

        public static bool SegmentCircleIntersectionXZ(Vector3 center, float radius, Vector3 lineStart, Vector3 lineEnd)
        {
            // True only when the segment reaches the circle's rim: a segment too far away gives
            // false, and so does one lying wholly inside.
            var distanceFromCenterToBounds = Queries.DistancePointToLineSegment(lineStart, lineEnd, center);

            if (distanceFromCenterToBounds > radius)
            {
                return false;
            }

            // Both ends within radius, an end exactly on the rim included, means the segment stays
            // in the disk.
            if (Vector3Extensions.XZDistTo(center, lineStart) <= radius && Vector3Extensions.XZDistTo(center, lineEnd) <= radius)
            {
                //line inside circle - not intersecting
                return false;
            }

            return true;
        }




    }
}
