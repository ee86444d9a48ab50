using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Meshing
{
    /// <summary>
    /// Helpers over meshes and their vertex arrays.
    /// </summary>
    public static class MeshUtilities
    {
        /// <summary>
        /// Which side of the bounds sets the scale: the longer (ByMax) or the shorter (ByMin).
        /// </summary>
        public enum eAxisSizeMethod { ByMax, ByMin }

        /// <summary>
        /// The same mesh, or two meshes with equal vertices, triangles and sub-mesh count.
        /// </summary>
        public static bool MeshesEqual(this Mesh mesh, Mesh other)
        {
            if (ReferenceEquals(mesh, other)) return true;
            if (mesh == null || other == null) return false;
            return mesh.subMeshCount == other.subMeshCount
                && mesh.vertices.SequenceEqual(other.vertices)
                && mesh.triangles.SequenceEqual(other.triangles);
        }

        /// <summary>
        /// Planar XZ coordinates from the bounds' minimum corner, divided by one side of the
        /// bounds, so the UVs keep the shape's proportions.
        /// </summary>
        public static Vector2[] UVCoordinatesByBounds(this Vector3[] vertices, Bounds bounds,
            eAxisSizeMethod method = eAxisSizeMethod.ByMax)
        {
            float size = AxisSize(new Vector2(bounds.size.x, bounds.size.z), method);
            var uv = new Vector2[vertices.Length];
            for (int i = 0; i < vertices.Length; i++)
                uv[i] = new Vector2((vertices[i].x - bounds.min.x) / size, (vertices[i].z - bounds.min.z) / size);
            return uv;
        }

        /// <summary>
        /// Moves the vertices in place so the bounds' centre is the origin and one side of the
        /// bounds (by the method, over all three axes) has length one.
        /// </summary>
        public static void NormalizeVertices(this Vector3[] vertices, Bounds bounds, eAxisSizeMethod method)
        {
            Vector3 s = bounds.size;
            float size = method == eAxisSizeMethod.ByMax ? Mathf.Max(s.x, s.y, s.z) : Mathf.Min(s.x, s.y, s.z);
            if (size <= 0f) size = 1f;
            for (int i = 0; i < vertices.Length; i++)
                vertices[i] = (vertices[i] - bounds.center) / size;
        }

        /// <summary>
        /// Sets each vertex's height in place to the height map's height under it plus yOffset.
        /// With a transform the vertices are in its local space; coarse uses the coarse heights.
        /// </summary>
        public static void AlignMeshVerticesToHeightMap(Vector3[] vertices, bool coarse, float yOffset,
            Transform space, bool onlyPositive)
        {
            for (int i = 0; i < vertices.Length; i++)
            {
                Vector3 world = space == null ? vertices[i] : space.TransformPoint(vertices[i]);
                world.y = (coarse
                    ? MapHeightQueries.GetCoarseHeightAt(world, onlyPositive)
                    : MapHeightQueries.GetHeightAt(world, onlyPositive)) + yOffset;
                vertices[i] = space == null ? world : space.InverseTransformPoint(world);
            }
        }

        /// <summary>
        /// Writes a blend into the vertex colours' alpha: 0 on the shape's boundary, rising to 1
        /// at the blend distance inside it (the distance may be given negative, as an inward
        /// offset).
        /// </summary>
        public static void AddBlendingToMesh(Mesh mesh, Vector3[] vertices, Color[] colors, MShape shape, float blendDistance)
        {
            if (colors == null || colors.Length != vertices.Length)
                colors = Enumerable.Repeat(Color.white, vertices.Length).ToArray();

            float width = Mathf.Abs(blendDistance);
            List<Vector3> boundary = shape.boundary;
            for (int i = 0; i < vertices.Length; i++)
            {
                float dist = float.MaxValue;
                // A shape's boundary is a closed path: its last point repeats the first.
                for (int j = 0; j + 1 < boundary.Count; j++)
                    dist = Mathf.Min(dist, Math3d.Queries.DistancePointToLineSegment(
                        boundary[j]._XZ(), boundary[j + 1]._XZ(), vertices[i]._XZ()));
                colors[i].a = width > 0f ? Mathf.Clamp01(dist / width) : 1f;
            }
            mesh.colors = colors;
        }

        /// <summary>
        /// A negative sub-mesh index takes the first sub-mesh.
        /// </summary>
        public static CombineInstance MakeCombineInstance(this Mesh mesh, Matrix4x4 trs, int subMeshIndex)
        {
            return new CombineInstance { mesh = mesh, transform = trs, subMeshIndex = Mathf.Max(0, subMeshIndex) };
        }

        /// <summary>
        /// A transformed copy; the source mesh is left as it is.
        /// </summary>
        public static Mesh MakeTransformedMesh(this Mesh mesh, Matrix4x4 trs)
        {
            Mesh copy = Object.Instantiate(mesh);
            copy.TransformMesh(trs);
            return copy;
        }

        /// <summary>
        /// Transforms the mesh's vertices and normals in place and recomputes its bounds.
        /// </summary>
        public static void TransformMesh(this Mesh mesh, Matrix4x4 trs)
        {
            Vector3[] vertices = mesh.vertices;
            for (int i = 0; i < vertices.Length; i++)
                vertices[i] = trs.MultiplyPoint3x4(vertices[i]);
            mesh.vertices = vertices;

            Vector3[] normals = mesh.normals;
            if (normals != null && normals.Length == vertices.Length)
            {
                for (int i = 0; i < normals.Length; i++)
                    normals[i] = trs.MultiplyVector(normals[i]).normalized;
                mesh.normals = normals;
            }
            mesh.RecalculateBounds();
        }

        private static float AxisSize(Vector2 size, eAxisSizeMethod method)
        {
            float s = method == eAxisSizeMethod.ByMax ? Mathf.Max(size.x, size.y) : Mathf.Min(size.x, size.y);
            return s > 0f ? s : 1f;
        }
    }
}
