// Stand-in for Triangle.NET's Segment: an edge the triangulation must keep.
namespace TriangleNet.Geometry
{
    public partial class Segment
    {
        internal Vertex v0, v1;
        internal int label;

        public Segment(Vertex v0, Vertex v1, int label = 0)
        {
            this.v0 = v0;
            this.v1 = v1;
            this.label = label;
        }
    }
}
