// Stand-in for Triangle.NET's extension methods on polygons: Triangulate.
using TriangleNet.Meshing;

namespace TriangleNet.Geometry
{
    public static partial class ExtensionMethods
    {
        public static IMesh Triangulate(this IPolygon polygon, ConstraintOptions options, QualityOptions quality)
        {
            return new Triangulator().Run(polygon, quality);
        }
    }
}
