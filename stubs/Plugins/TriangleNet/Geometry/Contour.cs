// Stand-in for Triangle.NET's Contour: a closed ring of vertices.
using System.Collections.Generic;

namespace TriangleNet.Geometry
{
    public partial class Contour
    {
        int marker;

        public List<Vertex> Points { get; set; }

        public Contour(IEnumerable<Vertex> points, int marker = 0)
        {
            Points = new List<Vertex>(points);
            this.marker = marker;
        }

        internal List<Segment> GetSegments()
        {
            var segments = new List<Segment>();
            for (int i = 0; i < Points.Count; i++)
                segments.Add(new Segment(Points[i], Points[(i + 1) % Points.Count], marker));
            return segments;
        }

        /// <summary>
        /// A point strictly inside the ring: the middle of the widest inside span of the
        /// horizontal line halfway up the ring.
        /// </summary>
        public Point FindInteriorPoint()
        {
            TryFindInteriorPoint(out Point point);
            return point;
        }

        // False when the ring encloses no area.
        internal bool TryFindInteriorPoint(out Point point)
        {
            double minY = double.MaxValue, maxY = double.MinValue;
            foreach (var p in Points)
            {
                if (p.Y < minY) minY = p.Y;
                if (p.Y > maxY) maxY = p.Y;
            }
            double y = (minY + maxY) / 2;
            // A line through a vertex would count it twice, so it is moved off every vertex.
            for (int tries = 0; tries < 32 && Points.Exists(p => p.Y == y); tries++)
                y += (maxY - minY) * 0.0137;
            var xs = new List<double>();
            for (int i = 0; i < Points.Count; i++)
            {
                Vertex a = Points[i], b = Points[(i + 1) % Points.Count];
                if ((a.Y < y) != (b.Y < y)) xs.Add(a.X + (y - a.Y) / (b.Y - a.Y) * (b.X - a.X));
            }
            xs.Sort();
            double bestX = Points.Count > 0 ? Points[0].X : 0, bestWidth = -1;
            for (int i = 0; i + 1 < xs.Count; i += 2)
            {
                if (xs[i + 1] - xs[i] > bestWidth)
                {
                    bestWidth = xs[i + 1] - xs[i];
                    bestX = (xs[i] + xs[i + 1]) / 2;
                }
            }
            point = new Point(bestX, y);
            return bestWidth > 0;
        }
    }
}
