// Stand-in for Triangle.NET's Triangle: three vertices in counter-clockwise order and a region label.
using TriangleNet.Geometry;

namespace TriangleNet.Topology
{
    public partial class Triangle
    {
        internal Vertex[] vertices;
        internal int id;

        public int Label { get; set; }

        internal Triangle(Vertex v0, Vertex v1, Vertex v2, int label)
        {
            vertices = new[] { v0, v1, v2 };
            Label = label;
        }

        public Vertex GetVertex(int index)
        {
            return vertices[index];
        }
    }
}
