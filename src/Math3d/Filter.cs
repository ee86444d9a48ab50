/*
 * Splits a point list by whether each point lies inside a target region, keeping either the inside
 * or the outside points in their input order. The single-path and single-shape overloads wrap
 * their target and pass it on to the list-of-shapes overload.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Math3d
{
    public static class Filter
    {
        public enum eFiltrationType { KeepOut, KeepIn}

        public static List<Vector3> FilterPoints(List<Vector3> points, List<List<Vector3>> targetShape, eFiltrationType filtrationType)
        {
            var result = new List<Vector3>();

            for (int i = 0; i < points.Count; i++)
            {
                // One test over all the rings of targetShape together decides membership, rather
                // than a test for each ring.
                bool isIn = Checks.IsPointInShape_EvenOdd(targetShape, points[i]);

                // A point is kept when its membership matches the filter type, so KeepIn and
                // KeepOut return complementary subsets of points.
                if ((isIn && filtrationType == eFiltrationType.KeepIn) || (!isIn && filtrationType == eFiltrationType.KeepOut))
                {
                    result.Add(points[i]);
                }
            }

            return result;
        }

        public static List<Vector3> FilterPoints(List<Vector3> points, List<Vector3> targetPath, eFiltrationType filtrationType)
        {
            return FilterPoints(points, new MShape(new MPath(targetPath, true)), filtrationType);
        }

        public static List<Vector3> FilterPoints(List<Vector3> points, List<MShape> targetShapes, eFiltrationType filtrationType)
        {
            var result = new List<Vector3>();

            for (int i = 0; i < points.Count; i++)
            {
                bool isIn = false;
                // A point counts as inside if any shape contains it, and the search stops at the
                // first hit. With an empty shape list no point is inside, so KeepOut returns every
                // point and KeepIn returns none.
                for (int j = 0; j < targetShapes.Count; j++)
                {
                    if (targetShapes[j].ContainsPoint(points[i]))
                    {
                        isIn = true;
                        break;
                    }
                }

                if ((isIn && filtrationType == eFiltrationType.KeepIn) || (!isIn && filtrationType == eFiltrationType.KeepOut))
                {
                    result.Add(points[i]);
                }
            }

            return result;
        }

        public static List<Vector3> FilterPoints(List<Vector3> points, MShape targetShape, eFiltrationType filtrationType)
        {
            return FilterPoints(points, new List<MShape>() { targetShape }, filtrationType);

        }
    }


}
