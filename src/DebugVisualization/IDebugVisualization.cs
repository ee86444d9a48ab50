/*
 * Declares three debug drawing contracts. IBasicShapes draws paths, point sets, shapes, bounds and
 * triangles. IDrawer draws single primitives such as points, lines, circles, spheres, rays and
 * boxes. IMeshDrawer draws a Mesh's triangles and per-vertex data, and most of its methods take an
 * optional Transform.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Meshing;

namespace meldefen.DebugVisualization
{
    public interface IBasicShapes
    {
        void Path(MPath path, Color color);
        void Path(List<Vector3> path, Color color, bool isClosed = true);
        void Path(Vector3[] path, Color color, bool isClosed = true);
        /// <summary>
        /// Takes IList, so both an array and a List&lt;Vector3&gt; can be passed.
        /// </summary>
        void Points(IList<Vector3> points, Color color, float size);
        void Points(IList<Matrix4x4> points, Color color, float size);
        void Shape(List<List<Vector3>> shape, Color color, bool isClosed = true);
        void MShape(MShape shape, Color color);
        void MShapes(List<MShape> shape, Color color);
        void Bounds(Bounds bounds, Color color);
        void BoundsXZ(Bounds bounds, Color color);
        /// <summary>
        /// A call such as Bounds(b, c) with no Transform binds to the two-parameter overload above,
        /// because C# prefers the candidate that needs no default arguments. This overload is
        /// reached only when a Transform or an explicit null is passed.
        /// </summary>
        void Bounds(Bounds bounds, Color color, Transform tr = null);
        /// <summary>
        /// The same overload rule applies here: BoundsXZ(b, c) binds to the two-parameter form
        /// above.
        /// </summary>
        void BoundsXZ(Bounds bounds, Color color, Transform tr = null);
        void Triangle(TriangleData triData, Color color);
        void Triangle(Vector3[] triangle, Color color);
        void Triangle(Vector3 v0, Vector3 v1, Vector3 v2, Color color);
    }

    public interface IDrawer
    {
        void Point(Vector3 position, Color color, float length = 1f);
        void Point(Matrix4x4 trs, Color color, float length);
        void Point(Matrix4x4 trs, Color color);
        void Line(Vector3 from, Vector3 to, Color color);
        void Circle(Vector3 position, Color color, float radius);
        void Sphere(Vector3 position, Color color, float radius);
        void Ray(Vector3 from, Vector3 direction, Color color);
        void Box(Vector3 center, Vector3 size, Color color);
    }

    public interface IMeshDrawer
    {
        void Triangles(Mesh mesh, Transform tr = null);
        void Triangles(Mesh mesh, Color color, Transform tr = null);
        void Triangles(Vector3[] verts, int[] tris, Transform tr = null);
        void Triangles(Vector3[] verts, int[] tris, Color[] triColors, Transform tr = null);
        void MeshBounds(Mesh mesh, Transform tr = null);
        void Vertices(Mesh mesh, Transform tr = null);
        void Vertex(Mesh mesh, int index, Transform tr = null);
        void UVs(Mesh mesh, Transform tr = null);
        void Normals(Mesh mesh, Transform tr = null);
        void Tangents(Mesh mesh, Transform tr = null);
        void BiNormals(Mesh mesh, Transform tr = null);
        void Colors(Mesh mesh, Transform tr = null);
        void UV4s(Mesh mesh, Transform tr = null);
    }
}
