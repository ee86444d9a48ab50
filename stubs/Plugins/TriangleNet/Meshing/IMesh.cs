// Stand-in for Triangle.NET's IMesh: the triangles of a triangulation.
using System.Collections.Generic;
using TriangleNet.Topology;

namespace TriangleNet.Meshing
{
    public partial interface IMesh
    {
        ICollection<Triangle> Triangles { get; }
        void Renumber();
    }
}
