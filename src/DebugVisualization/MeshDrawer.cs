/*
 * Visualizes mesh data for debugging. Triangles go to basicShapes, while per-vertex colors,
 * normals, tangents, binormals, UVs and vertex crosses go to drawer as rays or points. Vertex
 * positions are mapped through the given Transform's localToWorldMatrix, or through the identity
 * matrix when no Transform is passed, so positions are drawn as stored. Ray lengths and cross
 * sizes scale with crossSize.
 */
using UnityEngine;
using meldefen;

namespace meldefen.DebugVisualization
{
    public class MeshDrawer : IMeshDrawer
    {
        public float crossSize;
        public IDrawer drawer;
        public IBasicShapes basicShapes;

        public MeshDrawer(IDrawer drawer, IBasicShapes basicShapes, float crossSize = 2f)
        {
            this.crossSize = crossSize;
            this.drawer = drawer;
            this.basicShapes = basicShapes;
        }

        public void Triangles(Mesh mesh, Transform tr = null)
        {
            var verts = mesh.vertices;
            var triangles = mesh.triangles;
            this.Triangles(verts, triangles, tr);
        }

        public void Triangles(Mesh mesh, Color color, Transform tr = null)
        {
            var verts = mesh.vertices;
            var triangles = mesh.triangles;
            this.Triangles(verts, triangles, color, tr);
        }

        public void Triangles(Vector3[] verts, int[] tris, Transform tr = null)
        {
            // Triangles drawn without a color get this orange tint. All triangle overloads end in
            // the Color or Color[] version.
            this.Triangles(verts, tris, new Color(1f, 0.7f, 0.4f), tr);
        }

        public void Triangles(Vector3[] verts, int[] tris, Color color, Transform tr = null)
        {
            Matrix4x4 mx = (tr == null) ? Matrix4x4.identity : tr.localToWorldMatrix;
            // Indices are read in threes; with 10 indices count is 3 and the tenth index is
            // ignored.
            int count = tris.Length / 3;
            for (int i = 0; i < count; i++)
            {
                // MultiplyPoint3x4 applies the affine part of the matrix, which covers a
                // Transform's position, rotation and scale.
                Vector3 v1 = mx.MultiplyPoint3x4(verts[tris[i * 3]]);
                Vector3 v2 = mx.MultiplyPoint3x4(verts[tris[i * 3 + 1]]);
                Vector3 v3 = mx.MultiplyPoint3x4(verts[tris[i * 3 + 2]]);

                this.basicShapes.Triangle(v1, v2, v3, color);
            }
        }

        public void Triangles(Vector3[] verts, int[] tris, Color[] triColors, Transform tr = null)
        {
            Matrix4x4 mx = (tr == null) ? Matrix4x4.identity : tr.localToWorldMatrix;
            int count = tris.Length / 3;
            for (int i = 0; i < count; i++)
            {
                Vector3 v1 = mx.MultiplyPoint3x4(verts[tris[i * 3]]);
                Vector3 v2 = mx.MultiplyPoint3x4(verts[tris[i * 3 + 1]]);
                Vector3 v3 = mx.MultiplyPoint3x4(verts[tris[i * 3 + 2]]);

                // Colors are indexed per triangle, not per vertex, so triColors needs at least
                // tris.Length / 3 entries.
                this.basicShapes.Triangle(v1, v2, v3, triColors[i]);
            }
        }

        public void MeshBounds(Mesh mesh, Transform tr = null)
        {
            Bounds bounds = mesh.bounds;
            if (tr != null)
            {
                // Only the center moves into world space; the bounds keep the mesh's local size
                // and axis alignment.
                bounds.center = tr.TransformPoint(bounds.center);
            }
            basicShapes.Bounds(bounds, Color.green);
        }

        public void Colors(Mesh mesh, Transform tr = null)
        {
            Matrix4x4 mx = (tr == null) ? Matrix4x4.identity : tr.localToWorldMatrix;
            var verts = mesh.vertices;
            var colors = mesh.colors;
            // The loop follows colors.Length, so a mesh with no vertex colors draws nothing. Each
            // color passes through _SwitchAlpha before drawing.
            for (int i = 0; i < colors.Length; i++)
            {
                drawer.Ray(mx.MultiplyPoint3x4(verts[i]), Vector3.up * crossSize, colors[i]._SwitchAlpha());
            }
        }

        public void Normals(Mesh mesh, Transform tr = null)
        {
            Matrix4x4 mx = (tr == null) ? Matrix4x4.identity : tr.localToWorldMatrix;
            var verts = mesh.vertices;
            var normals = mesh.normals;
            for (int i = 0; i < normals.Length; i++)
            {
                // Only the start point is transformed; the normal is used as stored in the mesh,
                // times crossSize.
                drawer.Ray(mx.MultiplyPoint3x4(verts[i]), normals[i] * crossSize, Color.green);
            }
        }

        public void Tangents(Mesh mesh, Transform tr = null)
        {
            Matrix4x4 mx = (tr == null) ? Matrix4x4.identity : tr.localToWorldMatrix;
            var verts = mesh.vertices;
            var tangents = mesh.tangents;
            for (int i = 0; i < tangents.Length; i++)
            {
                // The Vector4 tangent times crossSize is converted to a Vector3, dropping w.
                drawer.Ray(mx.MultiplyPoint3x4(verts[i]), (tangents[i] * crossSize), Color.red);
            }
        }

        public void BiNormals(Mesh mesh, Transform tr = null)
        {
            Matrix4x4 mx = (tr == null) ? Matrix4x4.identity : tr.localToWorldMatrix;
            var verts = mesh.vertices;
            var normals = mesh.normals;
            var tangents = mesh.tangents;
            for (int i = 0; i < tangents.Length; i++)
            {
                // Unity stores tangent handedness in w as 1 or -1, so multiplying the cross
                // product by w points the binormal the right way for mirrored UVs.
                Vector3 binormal = Vector3.Cross(normals[i], tangents[i]) * tangents[i].w;
                drawer.Ray(mx.MultiplyPoint3x4(verts[i]), binormal * crossSize, Color.blue);
            }
        }

        public void UV4s(Mesh mesh, Transform tr = null)
        {
            Matrix4x4 mx = (tr == null) ? Matrix4x4.identity : tr.localToWorldMatrix;
            var verts = mesh.vertices;
            var uvs = mesh.uv4;
            for (int i = 0; i < uvs.Length; i++)
            {
                // The uv4 x and y values become red and green with blue fixed at 1, so (0.2, 0.8)
                // draws as color (0.2, 0.8, 1).
                Color c = new Color(uvs[i].x, uvs[i].y, 1f);
                drawer.Ray(mx.MultiplyPoint3x4(verts[i]), Vector3.up * crossSize, c);
            }
        }

        public void UVs(Mesh mesh, Transform tr = null)
        {
            Matrix4x4 mx = (tr == null) ? Matrix4x4.identity : tr.localToWorldMatrix;
            var verts = mesh.vertices;
            var uvs = mesh.uv;
            for (int i = 0; i < uvs.Length; i++)
            {
                // The Vector2 UV becomes a Vector3 with z set to 0, so the ray points within the
                // XY plane.
                drawer.Ray(mx.MultiplyPoint3x4(verts[i]), uvs[i] * crossSize, Color.green);
            }
        }

        public void Vertex(Mesh mesh, int index, Transform tr = null)
        {
            Matrix4x4 mx = (tr == null) ? Matrix4x4.identity : tr.localToWorldMatrix;
            var verts = mesh.vertices;
            // An index at or past the vertex count logs an error and draws nothing.
            if (index >= verts.Length)
            {
                Debug.LogError("Vertex index is out of bounds");
                return;
            }
            // A single vertex gets a fixed cross size of 2, while Vertices uses crossSize.
            drawer.Point(mx.MultiplyPoint3x4(verts[index]), Color.green, 2f);
        }

        public void Vertices(Mesh mesh, Transform tr = null)
        {
            Matrix4x4 mx = (tr == null) ? Matrix4x4.identity : tr.localToWorldMatrix;
            var verts = mesh.vertices;
            for (int i = 0; i < verts.Length; i++)
            {
                drawer.Point(mx.MultiplyPoint3x4(verts[i]), Color.green, crossSize);
            }
        }
    }
}
