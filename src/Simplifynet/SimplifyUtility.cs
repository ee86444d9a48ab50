/*
 * Drops polyline points whose removal moves the line by no more than the tolerance. Simplify
 * copies the input and returns short inputs unchanged. It can thin points by distance first, then
 * runs Douglas-Peucker on what is left. Every test compares squared distances with the squared
 * tolerance, so no square roots are taken.
 */
using System.Collections.Generic;

namespace Simplifynet {
    /// <summary>
    /// Polyline simplification: a radial distance pass (skipped for highest quality), then
    /// Ramer-Douglas-Peucker. The result is a subset of the given points, in their order, keeping
    /// the first and the last.
    /// </summary>
    public class SimplifyUtility : ISimplifyUtility {
        public List<Point> Simplify(Point[] points, double tolerance = 0.3, bool highestQuality = false) {
            var list = new List<Point>(points);
            // Both passes read the first and last element, which an empty array lacks.
            if (points.Length <= 2) return list;

            double sqTolerance = tolerance * tolerance;
            if (!highestQuality) list = SimplifyRadialDistance(list, sqTolerance);
            return SimplifyDouglasPeucker(list, sqTolerance);
        }

        static double SqDistance(Point a, Point b) {
            double dx = a.X - b.X, dy = a.Y - b.Y;
            return dx * dx + dy * dy;
        }

        static double SqSegmentDistance(Point p, Point a, Point b) {
            double x = a.X, y = a.Y, dx = b.X - x, dy = b.Y - y;
            if (dx != 0 || dy != 0) {
                // t places the projection of p along a-b (0 at a, 1 at b), clamped to the segment.
                // For a=(0,0), b=(2,0), p=(3,1), t=1.5, so b is nearest and the result is 1+1=2.
                // When a equals b, the distance to a is used.
                double t = ((p.X - x) * dx + (p.Y - y) * dy) / (dx * dx + dy * dy);
                if (t > 1) { x = b.X; y = b.Y; }
                else if (t > 0) { x += dx * t; y += dy * t; }
            }
            dx = p.X - x;
            dy = p.Y - y;
            return dx * dx + dy * dy;
        }

        static List<Point> SimplifyRadialDistance(List<Point> points, double sqTolerance) {
            Point prev = points[0];
            var result = new List<Point> { prev };
            Point point = prev;
            for (int i = 1; i < points.Count; i++) {
                point = points[i];
                // A point is kept only if it is farther than the tolerance from the last kept
                // point; after the loop, the final point is added if it was skipped.
                if (SqDistance(point, prev) > sqTolerance) {
                    result.Add(point);
                    prev = point;
                }
            }
            if (prev != point) result.Add(point);
            return result;
        }

        static List<Point> SimplifyDouglasPeucker(List<Point> points, double sqTolerance) {
            int last = points.Count - 1;
            var keep = new bool[points.Count];
            keep[0] = keep[last] = true;

            // Index ranges wait on a stack instead of recursing. A range with no inner points
            // leaves maxSqDist at 0 and is not split.
            var stack = new Stack<(int, int)>();
            stack.Push((0, last));
            while (stack.Count > 0) {
                var (first, end) = stack.Pop();
                double maxSqDist = 0;
                int index = 0;
                for (int i = first + 1; i < end; i++) {
                    double sqDist = SqSegmentDistance(points[i], points[first], points[end]);
                    if (sqDist > maxSqDist) {
                        index = i;
                        maxSqDist = sqDist;
                    }
                }
                // The test is strict, so a point lying exactly at the tolerance is dropped.
                if (maxSqDist > sqTolerance) {
                    keep[index] = true;
                    stack.Push((first, index));
                    stack.Push((index, end));
                }
            }

            var result = new List<Point>();
            for (int i = 0; i < points.Count; i++) {
                if (keep[i]) result.Add(points[i]);
            }
            return result;
        }
    }
}
