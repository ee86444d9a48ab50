/*
 * Static geometry helpers for Unity Vector3 data, many of them extension methods: path lengths,
 * line and plane queries, barycentric coordinates, extreme points and bounds, distances to
 * segments, polygons and shapes, and random sampling inside meshes. Random sampling runs as a
 * chain: a path or shape is triangulated into meshes, per-triangle areas from Heron's formula are
 * normalized into weights, a cumulative walk over the weights picks a triangle, and random
 * barycentric weights place a point in it. Bounds come from the extreme-point finders, which share
 * one scan, and the region helpers feed those bounds into grids and probes.
 */
using meldefen.Regiments.Platoons;
using Clipper2Lib;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Math3d
{
    public static class Queries {

    #region Paths
        /// <summary>
        /// Adds the distance between each pair of neighbours; closed paths also add the segment
        /// from the last point back to the first through the modulo. For a unit square of four
        /// corners, open gives 3 and closed gives 4; an empty list returns 0 because the loop bound
        /// is negative.
        /// </summary>
        public static float GetLength (this IList<Vector3> path, bool isClosed = false) {
            float length = 0;
            int iterations = isClosed ? path.Count : path.Count - 1;
            for (int i = 0; i < iterations; i++) length += path[i].DistTo(path[ (i + 1) % path.Count]);
            return length;
        }
    #endregion Paths
    #region 3D Queries

        /// <summary>
        /// Solves for the parameters s and t along each direction vector where the connecting
        /// segment is perpendicular to both lines. d is the determinant of that 2×2 system and is
        /// zero when the directions are parallel or one of them is zero; then both outputs stay at
        /// Vector3.zero and false is returned. The directions need not be unit length, since s and
        /// t scale them.
        /// </summary>
        public static bool ClosestPointsOnTwoLines (out Vector3 closestPointLine1, out Vector3 closestPointLine2, Vector3 linePoint1, Vector3 lineVec1, Vector3 linePoint2, Vector3 lineVec2) {
            closestPointLine1 = Vector3.zero;
            closestPointLine2 = Vector3.zero;

            float a = Vector3.Dot(lineVec1, lineVec1);
            float b = Vector3.Dot(lineVec1, lineVec2);
            float c = Vector3.Dot(lineVec2, lineVec2);
            float d = a * c - b * b;

            //lines are not parallel
            if (d != 0.0f) {
                Vector3 r = linePoint1 - linePoint2;
                float e = Vector3.Dot(lineVec1, r);
                float f = Vector3.Dot(lineVec2, r);

                float s = (b * f - e * c) / d;
                float t = (a * f - e * b) / d;

                closestPointLine1 = linePoint1 + lineVec1 * s;
                closestPointLine2 = linePoint2 + lineVec2 * t;
                return true;
            }

            else {
                return false;
            }
        }
        /// <summary>
        /// Equals the true signed distance only for a unit normal; the result is positive on the
        /// side the normal points to.
        /// </summary>
        public static float SignedDistancePlanePoint (Vector3 planeNormal, Vector3 planePoint, Vector3 point) {
            return Vector3.Dot(planeNormal, (point - planePoint));
        }
        /// <summary>
        /// Crossing the normal with vectorA gives a vector perpendicular to it in the plane; the
        /// sign of the result tells on which side of vectorA, around normal, vectorB lies.
        /// </summary>
        public static float SignedDotProduct (Vector3 vectorA, Vector3 vectorB, Vector3 normal) {
            Vector3 perpVector = Vector3.Cross(normal, vectorA);
            return Vector3.Dot(perpVector, vectorB);
        }
        /// <summary>
        /// Returns degrees from Vector3.Angle, signed by the same side test; Mathf.Sign returns 1
        /// for zero, so collinear vectors give a positive angle.
        /// </summary>
        public static float SignedVectorAngle (Vector3 referenceVector, Vector3 otherVector, Vector3 normal) {
            Vector3 perpVector = Vector3.Cross(normal, referenceVector);
            float angle = Vector3.Angle(referenceVector, otherVector);
            return angle * Mathf.Sign(Vector3.Dot(perpVector, otherVector));
        }
        /// <summary>
        /// Expects unit vectors, so the dot is the cosine. The angle to the normal, in radians, is
        /// subtracted from π/2, giving 0 for a vector lying in the plane and π/2 for one along the
        /// normal.
        /// </summary>
        public static float AngleVectorPlane (Vector3 vector, Vector3 normal) {
            float angleToNormal = (float)Math.Acos(Vector3.Dot(vector, normal));
            return 1.57079637f - angleToNormal;
        }
        /// <summary>
        /// Clamps the dot to [-1, 1] before Math.Acos so that rounding on near-parallel unit
        /// vectors cannot produce NaN; the result is in radians.
        /// </summary>
        public static float DotProductAngle (Vector3 vec1, Vector3 vec2) {
            double d = Vector3.Dot(vec1, vec2);
            if (d < -1) d = -1;
            if (d > 1) d = 1;

            return (float)Math.Acos(d);
        }

    #endregion 3D Queries

    #region Quaternions
        public static Vector3 GetForwardVector (Quaternion q) {
            return q * Vector3.forward;
        }
        public static Vector3 GetUpVector (Quaternion q) {
            return q * Vector3.up;
        }
        public static Vector3 GetRightVector (Quaternion q) {
            return q * Vector3.right;
        }
    #endregion Quaternions

        /// <summary>
        /// Averages the positions of entries that pass isNotNull, leaving the rest out of both sum
        /// and count; with no valid entries it returns Vector3.zero instead of dividing by zero.
        /// </summary>
        public static Vector3 GetCenterOfMass (IList<PlatoonCore> plts) {
            Vector3 sum = Vector3.zero;
            int count = 0;
            for (int i = 0; i < plts.Count; i++) {
                if (plts[i].isNotNull()) {
                    sum += plts[i].GetPosition();
                    count++;
                }
            }

            if (count == 0) return sum;
            return sum / count;
        }

        /// <summary>
        /// Counts during the single pass, so any IEnumerable is enumerated only once; empty input
        /// returns Vector3.zero.
        /// </summary>
        public static Vector3 GetCenterOfMass (this IEnumerable<Vector3> points) {
            Vector3 sum = Vector3.zero;
            int count = 0;
            foreach (Vector3 p in points) {
                count++;
                sum += p;
            }

            if (count == 0) return sum;
            return sum / count;
        }

        /// <summary>
        /// Works in the XZ plane only, ignoring y, using 2D cross products; bac is twice the signed
        /// area of abc, so a degenerate triangle divides by zero. Example: a=(0,0,0), b=(1,0,0),
        /// c=(0,0,1), p=(0.25,0,0.5) gives bac=1, v=0.25, w=0.5, u=0.25, the weights of a, b and c
        /// being u, v and w.
        /// </summary>
        public static Vector3 GetBarycentricCoordsXZ (Vector3 p, Vector3 a, Vector3 b, Vector3 c) {
            Vector3 ba = b - a;
            Vector3 ca = c - a;
            Vector3 pa = p - a;

            float bac = ba.x * ca.z - ca.x * ba.z;

            float v = (pa.x * ca.z - ca.x * pa.z) / bac;
            float w = (ba.x * pa.z - pa.x * ba.z) / bac;
            float u = 1 - v - w;

            return new Vector3(u, v, w);
        }

        /// <summary>
        /// Full 3D version that solves the normal equations with dot products, so a p off the
        /// triangle's plane is treated as its projection onto that plane; denom is zero for
        /// degenerate triangles.
        /// </summary>
        public static Vector3 GetBarycentricCoords (Vector3 p, Vector3 a, Vector3 b, Vector3 c) {
            var v0 = b - a;
            var v1 = c - a;
            var v2 = p - a;

            var dot00 = Vector3.Dot(v0, v0);
            var dot01 = Vector3.Dot(v0, v1);
            var dot02 = Vector3.Dot(v0, v2);

            var dot11 = Vector3.Dot(v1, v1);
            var dot12 = Vector3.Dot(v1, v2);

            var denom = dot00 * dot11 - dot01 * dot01;

            var v = (dot11 * dot02 - dot01 * dot12) / denom;
            var w = (dot00 * dot12 - dot01 * dot02) / denom;
            var u = 1 - v - w;

            return new Vector3(u, v, w);
        }

        #region Finding extremums in arbitrary list of points

        public static Vector3 FindLeftmostPoint (IList<Vector3> points) => FindExtremePoint(points, leftmostComparison);
        public static Vector3 FindRightmostPoint (IList<Vector3> points) => FindExtremePoint(points, rightmostComparison);
        public static Vector3 FindTopPoint (IList<Vector3> points) => FindExtremePoint(points, highestComparison);
        public static Vector3 FindBottomPoint (IList<Vector3> points) => FindExtremePoint(points, lowestComparison);
        public static Vector3 FindZMaxPoint (IList<Vector3> points) => FindExtremePoint(points, deepComparison);
        public static Vector3 FindZMinPoint (IList<Vector3> points) => FindExtremePoint(points, closeComparison);

        /// <summary>
        /// Keeps the current best and replaces it only when comparer reports strictly better, so
        /// among ties the earliest point wins. Null or empty input throws ArgumentException.
        /// </summary>
        private static Vector3 FindExtremePoint (IList<Vector3> points, Func<Vector3, Vector3, bool> comparer) {
            if (points == null || points.Count == 0) throw new ArgumentException("Supplied list of points was null or contained no points!");
            Vector3 curMax = points[0];
            for (int i = 0; i < points.Count; i++) {
                if (comparer(points[i], curMax)) curMax = points[i];
            }
            return curMax;
        }
        private static bool leftmostComparison (Vector3 pointA, Vector3 pointB) => pointA.x < pointB.x;
        private static bool rightmostComparison (Vector3 pointA, Vector3 pointB) => pointA.x > pointB.x;
        private static bool deepComparison (Vector3 pointA, Vector3 pointB) => pointA.z > pointB.z;
        private static bool closeComparison (Vector3 pointA, Vector3 pointB) => pointA.z < pointB.z;
        private static bool highestComparison (Vector3 pointA, Vector3 pointB) => pointA.y > pointB.y;
        private static bool lowestComparison (Vector3 pointA, Vector3 pointB) => pointA.y < pointB.y;
        #endregion


        #region Getting points in shape

        /// <summary>
        /// Lays a regular grid with the given x and z steps over the combined bounds of the shapes'
        /// boundaries, then keeps only the nodes the filter places inside the shapes.
        /// </summary>
        public static List<Vector3> GetRegularPointsInShape (List<MShape> shapes, float xStep, float zStep) {
            RegularGrid rg = new RegularGrid(GetBounds(shapes), xStep, zStep);
            return Filter.FilterPoints(rg.GetNodesFlat(), shapes, Filter.eFiltrationType.KeepIn);
        }

        /// <summary>
        /// Casts a probe segment through the bounds center, from top to bot, and collects its
        /// crossings with every edge, including the closing edge from the last point to the first.
        /// Sorting by distance from top and taking the midpoint of the two nearest crossings gives
        /// a point between the first entry and exit when top lies outside the path. Throws for
        /// fewer than three points or fewer than two crossings.
        /// </summary>
        public static Vector3 GetPointInsidePath (List<Vector3> path) {
            if (path.Count < 3) throw new Exception("Can't find point inside a path of less then 3 points");

            Bounds bounds = GetBounds(path);

            Vector3 top = bounds.center + bounds.size._X();
            Vector3 bot = bounds.center - bounds.size._X();

            List<Vector3> intersections = new List<Vector3>();
            for (int i = 0; i < path.Count; i++) {
                Vector3 thisPoint = path[i];
                Vector3 nextPoint = path[(i + 1) % path.Count];

                if (Intersections.SegmentSegmentIntersection(thisPoint, nextPoint, top, bot, out Vector3 intersection, true)) {
                    intersections.Add(intersection);
                }
            }

            if (intersections.Count < 2) {
                throw new Exception("Less than 2 intersections found");
            }

            intersections = SpatialSort.SortPointsByDistanceFrom(top, intersections);
            return Vector3.Lerp(intersections[0], intersections[1], 0.5f);
        }

        /// <summary>
        /// Unity's Vector3 == compares with a small tolerance, so nearly equal ends count as
        /// closed; First() throws on an empty list.
        /// </summary>
        public static bool IsPathClosed (List<Vector3> path) {
            return path.First() == path.Last();
        }

        /// <summary>
        /// Returns a random point in a triangle with vertices a, b, and c.
        /// </summary>
        public static Vector3 GetPointInsideTriangle (List<Vector3> triangle) {
            // The weights are non-negative and sum to 1, so the combination lies inside the
            // triangle formed by the first three entries.
            Vector3 barycentricCoordinates = GenerateRandomBarycentricCoordinates();
            return triangle[0] * barycentricCoordinates.x + triangle[1] * barycentricCoordinates.y + triangle[2] * barycentricCoordinates.z;
        }

        #region Get arbitrary points inside shape
        /// <summary>
        /// Random points inside a single path, triangulated with Triangle.NET.
        /// </summary>
        public static List<Vector3> GetPointsInPath (List<Vector3> path, int pointCount, float areaConstraint = -1) {
            // Empty input and a triangulation that yields no mesh both give an empty list.
            if (path.Count == 0) return new List<Vector3>();

            List<Mesh> meshes = TriangleNETGeometry.MakeMeshes(path, areaConstraint);

            if (meshes.Count == 0) return new List<Vector3>();

            // Only the first mesh returned is sampled.
            return GetPointsInMesh(meshes[0], pointCount);
        }

        /// <summary>
        /// Random points inside the shapes, triangulated with Triangle.NET.
        /// </summary>
        public static List<Vector3> GetPointsInShape (List<MShape> shape, int pointCount, float areaConstraint = -1) {
            // Same flow as GetPointsInPath, for a list of shapes; only meshes[0] is sampled.
            if (shape.Count == 0) { return new List<Vector3>(); }

            List<Mesh> meshes = TriangleNETGeometry.MakeMeshes(shape, areaConstraint);

            if (meshes.Count == 0) return new List<Vector3>();

            return GetPointsInMesh(meshes[0], pointCount);
        }


        /// <summary>
        /// Computes areas and weights once and passes them to every draw, so each point costs only
        /// the triangle walk and not a new pass over the mesh.
        /// </summary>
        public static List<Vector3> GetPointsInMesh (Mesh mesh, int pointCount) {
            float[] surfaceAreas = CalculateSurfaceAreas(mesh);
            float[] normalizedAreaWeights = NormalizeAreaWeights(surfaceAreas);
            Vector3[] vertices = mesh.vertices;

            List<Vector3> points = new List<Vector3>();
            for (int i = 0; i < pointCount; i++) {
                Vector3 point = GetRandomPointInMesh(mesh, vertices, surfaceAreas, normalizedAreaWeights);
                points.Add(point);
            }

            return points;
        }

        /// <summary>
        /// Any array left null is computed from the mesh, so a single call works on its own, while
        /// repeated calls should pass precomputed arrays.
        /// </summary>
        public static Vector3 GetRandomPointInMesh (Mesh mesh, Vector3[] vertices = null, float[] triangleSurfaceAreas = null, float[] normalizedAreaWeights = null) {

            if (vertices == null) { vertices = mesh.vertices; }
            if (triangleSurfaceAreas == null) { triangleSurfaceAreas = CalculateSurfaceAreas(mesh); }
            if (normalizedAreaWeights == null) { normalizedAreaWeights = NormalizeAreaWeights(triangleSurfaceAreas); }

            float triangleSelectionValue = UnityEngine.Random.value;
            int randomTriangleIndex = SelectRandomTriangle(normalizedAreaWeights, triangleSelectionValue);
            // Takes corners directly as vertices 3i, 3i+1 and 3i+2, while the areas were computed
            // through mesh.triangles; the two agree only when the indices of triangle i are
            // exactly 3i, 3i+1, 3i+2.
            return GetPointInsideTriangle(new List<Vector3>() { vertices[randomTriangleIndex * 3], vertices[randomTriangleIndex * 3 + 1], vertices[randomTriangleIndex * 3 + 2] });
        }

        /// <summary>
        /// Generates random barycentric coordinates.
        /// </summary>
        public static Vector3 GenerateRandomBarycentricCoordinates () {
            Vector3 barycentricCoordinates = new Vector3(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value);
            while (barycentricCoordinates == Vector3.zero) barycentricCoordinates = new Vector3(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value);
            // Redrawing while all three values are zero keeps this sum nonzero; dividing by it
            // makes the weights add up to 1.
            float sumOfAllValues = barycentricCoordinates.x + barycentricCoordinates.y + barycentricCoordinates.z;
            return barycentricCoordinates / sumOfAllValues;
        }

        /// <summary>
        /// Calculates the surface area of each triangle in the mesh.
        /// </summary>
        public static float[] CalculateSurfaceAreas (Mesh mesh) {
            // Uses Heron's formula on the three side lengths; a 3-4-5 triangle has s = 6 and area
            // sqrt(6·3·2·1) = 6.
            int triangleCount = mesh.triangles.Length / 3;
            float[] surfaceAreas = new float[triangleCount];

            Vector3[] vertices = mesh.vertices;
            int[] triangles = mesh.triangles;

            for (int i = 0; i < triangleCount; i++) {
                Vector3[] p = new Vector3[3];
                p[0] = vertices[triangles[i * 3]];
                p[1] = vertices[triangles[i * 3 + 1]];
                p[2] = vertices[triangles[i * 3 + 2]];

                float a = (p[0] - p[1]).magnitude;
                float b = (p[0] - p[2]).magnitude;
                float c = (p[1] - p[2]).magnitude;

                float s = (a + b + c) / 2;
                // For a nearly degenerate triangle, rounding can make the product slightly
                // negative and the result NaN, which SelectRandomTriangle handles by falling back
                // to a uniform pick.
                surfaceAreas[i] = Mathf.Sqrt(s * (s - a) * (s - b) * (s - c));
            }

            return surfaceAreas;
        }

        /// <summary>
        /// Normalizes the area weights.
        /// </summary>
        public static float[] NormalizeAreaWeights (float[] surfaceAreas) {
            // Divides each area by the total so the weights sum to about 1; if every area is zero,
            // 0/0 makes all weights NaN.
            float[] normalizedAreaWeights = new float[surfaceAreas.Length];

            float totalArea = 0;
            foreach (float areaValue in surfaceAreas) totalArea += areaValue;
            for (int i = 0; i < normalizedAreaWeights.Length; i++) normalizedAreaWeights[i] = surfaceAreas[i] / totalArea;

            return normalizedAreaWeights;
        }

        /// <summary>
        /// Selects a random triangle index.
        /// </summary>
        static int SelectRandomTriangle (float[] normalizedAreaWeights, float triangleSelectionValue) {
            // Walks the cumulative sum until it reaches the selection value. With weights [0.2,
            // 0.5, 0.3] and value 0.6, the sum is 0.2 after index 0 and 0.7 after index 1, so 1 is
            // returned.
            float sum = 0;
            for (int i = 0; i < normalizedAreaWeights.Length; i++) {
                sum += normalizedAreaWeights[i];
                if (sum >= triangleSelectionValue) return i;
            }
            // Comparisons with NaN are always false, so NaN weights end the loop without a return
            // and a uniform random index is used instead. Any other run-out, where the final sum
            // stays below the value, throws.
            if (float.IsNaN(sum)) return UnityEngine.Random.Range(0, normalizedAreaWeights.Length);
            throw new ArgumentException("Normalized Area Weights were not normalized properly, or triangle selection value was not [0, 1]");
        }
        #endregion Get arbitrary points inside shape

        #endregion Getting points in shape


        #region Geometry Math
        public static float GetSurfaceArea (Mesh mesh) {
            float[] surfaceAreas = CalculateSurfaceAreas(mesh);
            float totalArea = 0;
            for (int i = 0; i < surfaceAreas.Length; i++) totalArea += surfaceAreas[i];
            return totalArea;
        }
        public static float GetSurfaceArea (List<Vector3> path) => path.GetSurfaceArea();
        public static float GetSurfaceArea (List<List<Vector3>> shape) => shape.GetSurfaceArea();

        #region Bounds
        /// <summary>
        /// Get the size of a 3D rectangle containing all of these points. Y may be useless if points are on an uneven terrain.
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public static Bounds GetBounds (this List<List<Vector3>> points) {
            // Flattens all paths into one list, so outer paths and holes share one box.
            return GetBounds(points.Flatten());
        }
        /// <summary>
        /// Uses only each shape's boundary; holes are left out of the box.
        /// </summary>
        public static Bounds GetBounds (this List<MShape> shapes) {
            return GetBounds(shapes.Select(s => s.boundary).ToList());
        }
        public static Bounds GetBounds (this IList<Vector3> points) {
            // Each axis is found in its own pass, so min and max combine coordinates from
            // different points and need not be points of the list. The empty check runs first, so
            // callers get a plain Exception rather than the ArgumentException from
            // FindExtremePoint.
            if (points.Count() == 0) throw new Exception("Cannot find bounds for empty points array");
            Vector3 min = new Vector3(FindLeftmostPoint(points).x, FindBottomPoint(points).y, FindZMinPoint(points).z);
            Vector3 max = new Vector3(FindRightmostPoint(points).x, FindTopPoint(points).y, FindZMaxPoint(points).z);
            // Setting min and then max through the Bounds setters derives center and extents from
            // both corners.
            return new Bounds() {
                min = min,
                max = max
            };
        }
        /// <summary>
        /// Starts from a zero-size box at the object's position, so that position is always inside,
        /// then grows it over the object's own renderers and those of its direct children; foreach
        /// over a Transform visits only immediate children.
        /// </summary>
        public static Bounds GetBoundsForMeshHierarchy (this GameObject gameObject) {
            Bounds bounds = new Bounds(gameObject.transform.position, Vector3.zero);
            bounds.Encapsulate(BoundsFromTransform(gameObject.transform));
            foreach (Transform t in gameObject.transform) {
                bounds.Encapsulate(BoundsFromTransform(t));
            }
            return bounds;
        }
        public static Bounds BoundsFromTransform (Transform tr) {
            MeshRenderer meshrenderer = tr.GetComponent<MeshRenderer>();
            SkinnedMeshRenderer skinnedRenderer = tr.GetComponent<SkinnedMeshRenderer>();

            // The transform's position is always included, even when the renderer bounds lie
            // elsewhere; a transform with neither renderer yields a zero-size box at its position.
            Bounds bounds = new Bounds(tr.position, Vector3.zero);
            if (meshrenderer != null) bounds.Encapsulate(meshrenderer.bounds);
            if (skinnedRenderer != null) bounds.Encapsulate(skinnedRenderer.bounds);
            return bounds;
        }
        #endregion

        #region Contains and distance
        /// <summary>
        /// Distance from a reference point to a segment (line bounded by two points).
        /// </summary>
        /// Projection: e.g. project(a,b) = b * dot(a,b)/dot(b,b) <para/>
        /// => a_projection = b_point * dot(a_refpoint, b_segment) / dot(b_segment, b_segment) <para/>
        /// Source: https://stackoverflow.com/a/1501725/8479714
        public static float DistancePointToLineSegment (Vector3 segPointA, Vector3 segPointB, Vector3 refPoint) {
            // Measures to the clamped projection, so points beyond either end are measured to the
            // nearest endpoint.
            return Vector3.Distance(ProjectPointOnSegment(segPointA, segPointB, refPoint), refPoint);
        }

        public static Vector3 ProjectPointOnSegment (MSegment seg, Vector3 refPoint) {
            return ProjectPointOnSegment(seg.start, seg.end, refPoint);
        }
        /// <summary>
        /// NON-INFINITE, projects point to a segment bounded by two points. <para/>
        /// If you want to operate on MSegment, use ProjectPointOnSegment(mSegment, v3)
        /// </summary>
        public static Vector3 ProjectPointOnSegment (Vector3 segA, Vector3 segB, Vector3 point) {
            // fraction is the parameter of the perpendicular foot along the segment, clamped to
            // [0, 1] so the result stays on the segment. Example: segA=(0,0,0), segB=(10,0,0),
            // point=(4,3,0) gives 40/100 = 0.4 and returns (4,0,0); point=(-5,3,0) clamps to 0 and
            // returns segA.
            Vector3 segment = segB - segA;
            Vector3 pointAdjusted = point - segA;

            float fraction = Vector3.Dot(segment, pointAdjusted) / (segment.x * segment.x + segment.y * segment.y + segment.z * segment.z);
            fraction = Mathf.Clamp01(fraction);

            return Vector3.Lerp(segA, segB, fraction);
        }

        /// <summary>
        /// Find minimal distance from the Polygon to a reference point. <para/>
        /// It's negative outside the hole, positive inside.
        /// </summary>
        /// Part of the reason why this is quite slow, as currently it loops over each segment: <para/>
        /// https://stackoverflow.com/questions/10983872/distance-from-a-point-to-a-polygon?noredirect=1&lq=1
        public static float DistancePointToPolygon (List<Vector3> poly, Vector3 point) {
            return PathUtils.GetDistanceToPath(point, poly, true);
        }
        /// <summary>
        /// Find minimal distance from the Polygon-with-boundary-cutouts to a reference point <para/>
        /// It's negative outside the hole, positive inside.
        /// </summary>
        public static float DistancePointToMShape (MShape mShape, Vector3 point) {
            // A non-negative distance to the boundary is returned at once, without looking at the
            // holes.
            float distance = PathUtils.GetDistanceToPath(point, mShape.boundary, true);
            if (distance >= 0) {
                return distance;
            }

            // Otherwise every hole is checked: any hole with a negative distance clears
            // inBoundary, and distance shrinks to the smallest magnitude among the boundary and
            // the holes. The result is that magnitude, negative while no hole reported a negative
            // distance and positive otherwise.
            bool inBoundary = true;
            for (int i = 0; i < mShape.holes.Count; i++) {
                float holeDist = PathUtils.GetDistanceToPath(point, mShape.holes[i].points, true);
                if (holeDist < 0) { inBoundary = false; }
                distance = Mathf.Min(Mathf.Abs(distance), Mathf.Abs(holeDist));
            }
            return Mathf.Abs(distance) * (inBoundary ? -1 : 1);

        }

        public static float DistancePointBounds (Bounds bounds, Vector3 point) {
            // Measures against the XZ outline of the bounds, as built by asPathXZ.
            return DistancePointToPolygon(bounds.asPathXZ(), point);
        }

        /// <summary>
        /// shape[0] is the outer path and later entries are further paths. The smallest signed
        /// distance over all paths is kept, and the point counts as inside when the XZ test places
        /// it in the first path or in any later one. Inside returns the negated minimum; an empty
        /// list throws on shape[0].
        /// </summary>
        public static float DistancePointToShape (List<List<Vector3>> shape, Vector3 point) {
            float minDistance = DistancePointToPolygon(shape[0], point);
            bool refPointInShape = shape[0].IsPointInPathXZ(point);
            for (int i = 1; i < shape.Count; i++) {
                float distanceToHole = DistancePointToPolygon(shape[i], point);
                if (distanceToHole < minDistance) minDistance = distanceToHole;
                if (shape[i].IsPointInPathXZ(point)) refPointInShape = true;
            }

            if (!refPointInShape) return minDistance;
            return -minDistance;
        }


        /// <summary>
        /// Is point on segment (aligned with the points of given segment)
        /// </summary>
        public static bool IsPointOnSegment (Vector3 segA, Vector3 segB, Vector3 point, float tolerance = 0.001f) {
            // tolerance is used twice: as a radius around segA, and as slack on the cosine between
            // the two directions. A value of 0.001 accepts about 2.6 degrees of deviation, a
            // sideways error that grows with distance from segA. Points behind segA have a
            // negative cosine and fail; points past segB fail the length check.
            Vector3 segment = segB - segA; // [max - min]
            Vector3 potentialPoint = point - segA;
            if (potentialPoint.magnitude <= tolerance) {
                return true; // within tolerance of min
            }
            float dot = Vector3.Dot(potentialPoint.normalized, segment.normalized); // Is it on same axis?
            float distleft = potentialPoint.magnitude;
            float distTotal = segment.magnitude;
            return dot >= 1 - tolerance && distleft <= distTotal; // Are points similar enough taking into account tolerance, and point closer then max
        }
        /// <summary>
        /// (aligned) linepoint1 is START, linepoint2 is END
        /// </summary>
        /// <returns>0 if within segment, 2 if outside-end, 1 if outside-start</returns>
        public static int PointOnWhichSideOfLineSegment (Vector3 linePoint1, Vector3 linePoint2, Vector3 alignedPoint) {
            // Only the sign of the direction and the length along the segment matter, so the point
            // is assumed to lie on the segment's line. A point equal to linePoint1 normalizes to
            // zero, giving dot 0 and length 0, hence 0.
            Vector3 segment = linePoint2 - linePoint1; // [max - min]
            Vector3 potentialPoint = alignedPoint - linePoint1;
            float dot = Vector3.Dot(potentialPoint.normalized, segment.normalized);
            if (dot >= 0) {
                if (potentialPoint.magnitude <= segment.magnitude) {
                    return 0;
                }
                return 2;
            } else {
                return 1;
            }
        }
        #endregion


        /// <summary>
        /// Crossing with down turns forward (0,0,1) into right (1,0,0); a vertical source gives a
        /// zero vector, which normalization leaves at zero.
        /// </summary>
        public static Vector3 GetNormOrtoRight (this Vector3 source) {
            return Vector3.Cross(source, Vector3.down).normalized;
        }
        /// <summary>
        /// Crossing with up turns forward (0,0,1) into (-1,0,0).
        /// </summary>
        public static Vector3 GetNormOrtoLeft (this Vector3 source) {
            return Vector3.Cross(source, Vector3.up).normalized;
        }
        /// <summary>
        /// Not normalized: the length equals the horizontal length of source.
        /// </summary>
        public static Vector3 GetOrtoRight (Vector3 source) {
            return Vector3.Cross(source, Vector3.down);
        }
        public static Vector3 GetOrtoLeft (Vector3 source) {
            return Vector3.Cross(source, Vector3.up);
        }
        #endregion
    }
}
