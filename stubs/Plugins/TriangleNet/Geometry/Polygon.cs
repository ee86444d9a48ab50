// Stand-in for Triangle.NET's Polygon: points, segments, hole seeds and region seeds to triangulate.
using System.Collections.Generic;

namespace TriangleNet.Geometry
{
    public partial class Polygon : IPolygon
    {
        public List<Vertex> Points { get; } = new List<Vertex>();
        public List<Segment> Segments { get; } = new List<Segment>();
        public List<Point> Holes { get; } = new List<Point>();
        public List<RegionPointer> Regions { get; } = new List<RegionPointer>();

        public void Add(Vertex vertex)
        {
            Points.Add(vertex);
        }

        // With insert, the segment's end points are added as points too.
        public void Add(Segment segment, bool insert = false)
        {
            Segments.Add(segment);
            if (insert)
            {
                Points.Add(segment.v0);
                Points.Add(segment.v1);
            }
        }

        // A hole contour gets a seed inside it, from which the triangles are removed; a ring with no
        // inside gets none.
        public void Add(Contour contour, bool hole = false)
        {
            Points.AddRange(contour.Points);
            Segments.AddRange(contour.GetSegments());
            if (hole && contour.TryFindInteriorPoint(out Point seed)) Holes.Add(seed);
        }
    }
}
