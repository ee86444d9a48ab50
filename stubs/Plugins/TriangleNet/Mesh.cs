// Stand-in for Triangle.NET's Mesh: the result of a triangulation.
using System.Collections.Generic;
using TriangleNet.Geometry;
using TriangleNet.Meshing;
using TriangleNet.Topology;

namespace TriangleNet
{
    public partial class Mesh : IMesh
    {
        public ICollection<Triangle> Triangles { get; } = new List<Triangle>();

        // Numbers the vertices in order of first use and the triangles in order.
        public void Renumber()
        {
            var seen = new HashSet<Vertex>();
            int vid = 0, tid = 0;
            foreach (var t in Triangles)
            {
                t.id = tid++;
                foreach (var v in t.vertices)
                    if (seen.Add(v)) v.id = vid++;
            }
        }
    }
}
