/*
 * Computes the convex hull of points projected onto the XZ plane by gift wrapping, ignoring y. It
 * starts from a point with the smallest x, which must lie on the hull, and picks each next vertex
 * by comparing turns with Orientation. The vertices are returned in visiting order once the wrap
 * comes back to the start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ConvexHull
{
    public static List<Vector3> JarvisMarch(List<Vector3> points)
    {
        if (points.Count < 3)
        {
            throw new ArgumentException("At least 3 points reqired", "points");
        }

        List<Vector3> hull = new List<Vector3>();
        Vector3 pointOnHull = points.Where(p => p.x == points.Min(min => min.x)).First();

        Vector3 point;
        do
        {
            hull.Add(pointOnHull);
            point = points[0];

            for (int j = 1; j < points.Count; j++)
            {
                // Takes any point lying on the wanted side of pointOnHull→point, so the loop finds the
                // most extreme turn in one direction.
                if (pointOnHull == point || Orientation(pointOnHull, point, points[j]) == -1)
                    point = points[j];
            }
            pointOnHull = point;
        } while (point != hull[0]);

        return hull;
    }

    private static int Orientation(Vector3 p1, Vector3 p2, Vector3 p)
    {
        // Cross product of p1→p2 and p1→p in x and z; for p1=(0,0), p2=(1,0), p=(0,1) it is 1*1 -
        // 0*0 = 1, so the result is -1.
        float val = (p2.x - p1.x) * (p.z - p1.z) - (p.x - p1.x) * (p2.z - p1.z);

        if (val > 0)
        {
            return -1;
        }
        else if (val < 0)
        {
            return 1;
        }

        return 0;
    }
}
