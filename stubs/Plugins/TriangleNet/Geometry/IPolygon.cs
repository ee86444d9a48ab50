// Stand-in for Triangle.NET's IPolygon: the input of a triangulation.
using System.Collections.Generic;

namespace TriangleNet.Geometry
{
    public partial interface IPolygon
    {
        List<Vertex> Points { get; }
        List<Segment> Segments { get; }
        List<Point> Holes { get; }
        List<RegionPointer> Regions { get; }

        void Add(Vertex vertex);
        void Add(Segment segment, bool insert = false);
        void Add(Contour contour, bool hole = false);
    }
}
