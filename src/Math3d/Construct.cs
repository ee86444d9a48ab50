/*
 * Builds Unity point sets: a hexagon of points, axis-aligned rectangles, circles in the XZ or XY
 * plane, a box around a path, a plane through three points and a path bent sideways at its
 * midpoint. MakeRectangleByCorner delegates to MakeRectangle, and MakeCircleXZArray fills its
 * array through UpdateCircleXZ. The rectangle and circle builders reverse their vertex order
 * before returning.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Math3d
{
    public static class Construct
    {
        /// <summary>
        /// Returns seven points: center first, then six at radius from it, rotated about Y in 60
        /// degree steps starting from +X, so every point keeps center's y.
        /// </summary>
        public static List<Vector3> MakeHexagonalPattern(Vector3 center, float radius)
        {
            return new List<Vector3>()
            {
                center,
                center + Quaternion.Euler(0f, 0f, 0f) * Vector3.right * radius,
                center + Quaternion.Euler(0f, 60f, 0f) * Vector3.right * radius,
                center + Quaternion.Euler(0f, 120f, 0f) * Vector3.right * radius,
                center + Quaternion.Euler(0f, 180f, 0f) * Vector3.right * radius,
                center + Quaternion.Euler(0f, 240f, 0f) * Vector3.right * radius,
                center + Quaternion.Euler(0f, 300f, 0f) * Vector3.right * radius,
            };
        }

        public static Bounds MakeBoundsForPath(List<Vector3> path)
        {
            var center = Queries.GetCenterOfMass(path);
            // The box starts with zero size at the path's center of mass and grows to take in each
            // point, so the points alone set its extent.
            var bounds = new Bounds(center, Vector3.zero);

            for (int i = 0; i < path.Count; i++)
            {
                bounds.Encapsulate(path[i]);
            }

            return bounds;
        }

        public static List<Vector3> MakeRectangleByCorner(Vector3 bottomLeft, float width, float height)
        {
            // Half the width along X and half the height along Z turn the corner into a center, so
            // height is the Z extent. Example: corner (0,0,0), width 4, height 2 gives center
            // (2,0,1), with corners spanning x 0..4 and z 0..2.
            return MakeRectangle(bottomLeft + width * Vector3.right / 2 + height * Vector3.forward / 2, width, height);
        }

        public static List<Vector3> MakeRectangle(Vector3 center, float width, float length, float heightOffset = 0f)
        {
            var verts = new List<Vector3>();

            var r_avec = new Vector3(width / 2f, 0f, 0f);
            var heightVec = new Vector3(0f, heightOffset, 0f);
            var r_bvec = new Vector3(0f, 0f, length / 2f);
            verts.Add(center + r_avec + r_bvec + heightVec);
            verts.Add(center + r_avec - r_bvec + heightVec);
            verts.Add(center - r_avec - r_bvec + heightVec);
            verts.Add(center - r_avec + r_bvec + heightVec);
            // Corners are added as (+x,+z), (+x,−z), (−x,−z), (−x,+z) around the center, and the
            // reversal returns them as (−x,+z), (−x,−z), (+x,−z), (+x,+z).
            verts.Reverse();

            return verts;
        }
        
        public static void UpdateCircleXZ(System.Collections.IList verts, Vector3 center, float radius)
        {
            int vertsCount = verts.Count;
            // Each entry is overwritten in place at an even step over a full turn. With 4 entries
            // the step is 90, giving the −Z point, then that point turned about Y by 90, 180 and
            // 270 degrees.
            float angle = 360f / vertsCount;
            for (int i = 0; i < vertsCount; i++)
            {
                verts[i] = Quaternion.AngleAxis(angle * i, Vector3.up) * Vector3.back * radius + center;
            }
        }
        
        public static Vector3[] MakeCircleXZArray(Vector3 center, float radius, int numVerts)
        {
            var verts = new Vector3[numVerts];
            UpdateCircleXZ(verts, center, radius);
            System.Array.Reverse(verts);
            return verts;
        }

        public static List<Vector3> MakeCircleXZ(Vector3 center, float radius, int numVerts)
        {
            var verts = new List<Vector3>();
            float angle = 360f / numVerts;
            for (int i = 0; i < numVerts; i++)
            {
                verts.Add(Quaternion.AngleAxis(angle * i, Vector3.up) * Vector3.back * radius + center);
            }
            verts.Reverse();
            return verts;
        }

        public static List<Vector3> MakeCircleXY(Vector3 center, float radius, int numVerts)
        {
            List<Vector3> verts = new List<Vector3>();
            float angle = 360f / numVerts;
            // The loop counts from 1 but rotates by i − 1, so the first point is straight up (+Y)
            // from center and the rest turn about Z in equal steps.
            for (int i = 1; i < numVerts + 1; i++)
            {
                verts.Add(Quaternion.AngleAxis(angle * (i - 1), Vector3.forward) * Vector3.up * radius + center);
            }
            verts.Reverse();
            return verts;
        }

        public static void PlaneFrom3Points(out Vector3 planeNormal, out Vector3 planePoint, Vector3 pointA, Vector3 pointB, Vector3 pointC)
        {
            planeNormal = Vector3.zero;
            planePoint = Vector3.zero;

            Vector3 A2B = pointB - pointA;
            Vector3 A2C = pointC - pointA;

            planeNormal = Vector3.Normalize(Vector3.Cross(A2B, A2C));

            //calculate plane point.
            Vector3 midAB = pointA + A2B / 2.0f;
            Vector3 midAC = pointA + A2C / 2.0f;

            Vector3 midAB2C = pointC - midAB;
            Vector3 midAC2B = pointB - midAC;

            // Each line runs from the midpoint of one side toward the opposite vertex, so the two
            // lines are medians and planePoint is taken as their meeting point, the triangle's
            // centroid.
            Queries.ClosestPointsOnTwoLines(out planePoint, out Vector3 closestPointB, midAB, midAB2C, midAC, midAC2B);
        }
        
        public static List<Vector3> DeformedPath(Vector3 start, Vector3 end, float deformOffset, bool toLeft)
        {
            var dir = Vector3.Normalize(end - start);
            var orto = toLeft ? dir.NormOrtoLeft() : dir.NormOrtoRight();

            // The midpoint is pushed sideways by deformOffset along the perpendicular that toLeft
            // selects, and a Catmull-Rom curve is run through start, that point and end.
            var deformPoint = Vector3.Lerp(start, end, 0.5f) + (orto * deformOffset);
            return Interpolate.NewCatmullRom(new List<Vector3>() { start, deformPoint, end }, 2, false).ToList();
        }

    }
}
