using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class SpatialSort {
    public static IList<Vector3> SortPointsInCircularOrder(Vector3 center, List<Vector3> points) {
        // Sorts the given list in place and returns that same list.
        QuickSort.Sort(points, circularLess, center, 0, points.Count - 1);
        return points;
    }
    public static List<Vector3> SortPointsByDistanceFrom(Vector3 origin, List<Vector3> points) {
        // OrderBy is stable and builds a new list, so the input order is left unchanged.
        var sortedInfo = points.OrderBy(p => Vector3.Distance(p, origin));
        return sortedInfo.ToList();
    }
    public static int distanceClosest(Vector3 pointA, Vector3 pointB, Vector3 origin) {
        var distA = Vector3.SqrMagnitude(pointA - origin);
        var distB = Vector3.SqrMagnitude(pointB - origin);
        if (Mathf.Abs(distB - distA) <= 1e-05f) { // close enough
            return 0;
        }
        if (distA < distB) {
            return -1;
        }
        return 1;
    }

    public static int circularLess(Vector3 center, Vector3 a, Vector3 b) {
        // This is the 2D cross product on the x/z plane around center. For center at origin,
        // a=(1,0,0) and b=(0,0,1), it gives 1*1-0*0=1, so the result is 1.
        // Split the plane into halves first so the order stays consistent around the whole circle.
        if (a.x - center.x >= 0 && b.x - center.x < 0) return -1;
        if (a.x - center.x < 0 && b.x - center.x >= 0) return 1;
        if (a.x - center.x == 0 && b.x - center.x == 0) {
            if (a.z - center.z >= 0 || b.z - center.z >= 0) return b.z.CompareTo(a.z);
            return a.z.CompareTo(b.z);
        }
        float a1 = (a.x - center.x) * (b.z - center.z) - (b.x - center.x) * (a.z - center.z);
        if (a1 < 0) return -1;
        if (a1 > 0) return 1;

        // These are squared distances, with no root taken. Points on the same ray through center
        // put the farther one first.
        float sqrtA = (a.x - center.x) * (a.x - center.x) + (a.z - center.z) * (a.z - center.z);
        float sqrtB = (b.x - center.x) * (b.x - center.x) + (b.z - center.z) * (b.z - center.z);
        if (sqrtB > sqrtA) return 1;
        if (sqrtB < sqrtA) return -1;
        return 0;

    }
}
