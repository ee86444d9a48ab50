// Stand-in for Triangle.NET's Vertex: a mesh point with a boundary marker.
namespace TriangleNet.Geometry
{
    public partial class Vertex : Point
    {
        internal int id;
        internal int label;

        public Vertex(double x, double y, int mark = 0) : base(x, y)
        {
            label = mark;
        }
    }
}
