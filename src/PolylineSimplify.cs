using System.Collections.Generic;
using Simplifynet;
using UnityEngine;

namespace meldefen
{
    /// <summary>
    /// Simplifies a path on the XZ plane. The result keeps the original points that survive, Y
    /// included.
    /// </summary>
    public static class PolylineSimplify
    {
        static readonly ISimplifyUtility utility = new SimplifyUtility();

        public static List<Vector3> SimplifyPoints(List<Vector3> points, float tolerance, bool highestQuality = false)
        {
            var input = new Point[points.Count];
            for (int i = 0; i < points.Count; i++) input[i] = new Point(points[i].x, points[i].z);

            List<Point> kept = utility.Simplify(input, tolerance, highestQuality);

            // Kept points come back in their input order, so one forward walk maps them back.
            var result = new List<Vector3>(kept.Count);
            int j = 0;
            foreach (var p in kept)
            {
                while (input[j] != p) j++;
                result.Add(points[j]);
            }
            return result;
        }
    }
}
