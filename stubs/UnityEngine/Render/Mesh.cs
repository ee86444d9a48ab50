// Stand-in for UnityEngine.Mesh: keeps its vertex arrays and sub-meshes; bounds, normals,
// tangents and CombineMeshes are computed for real; uploading to a GPU does nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    /// <summary>
    /// BoneWeight holds no fields here, while Unity's carries four bone indices and four weights,
    /// so weights set through boneWeights keep no data.
    /// </summary>
    public struct BoneWeight { }

    public sealed partial class Mesh : Object
    {
        sealed class SubMesh { public int[] indices = new int[0]; public MeshTopology topology; public int baseVertex; }

        Vector3[] m_vertices = new Vector3[0], m_normals = new Vector3[0];
        Vector4[] m_tangents = new Vector4[0];
        Color[] m_colors = new Color[0];
        readonly Vector2[][] m_uvs = { new Vector2[0], new Vector2[0], new Vector2[0], new Vector2[0] };
        BoneWeight[] m_boneWeights = new BoneWeight[0];
        List<SubMesh> m_subMeshes = new List<SubMesh> { new SubMesh() };

        public Mesh() { }

        public IndexFormat indexFormat { get; set; } = IndexFormat.UInt16;
        public Bounds bounds { get; set; }
        public bool isReadable { get; private set; } = true;
        public int vertexCount => m_vertices.Length;

        static T[] Copy<T>(T[] a) => (T[])a.Clone();
        static T[] Copy<T>(IEnumerable<T> a) => a?.ToArray() ?? new T[0];

        public Vector3[] vertices { get => Copy(m_vertices); set { m_vertices = Copy(value); RecalculateBounds(); } }
        public Vector3[] normals { get => Copy(m_normals); set => m_normals = Copy(value); }
        public Vector4[] tangents { get => Copy(m_tangents); set => m_tangents = Copy(value); }
        public Color[] colors { get => Copy(m_colors); set => m_colors = Copy(value); }
        public Vector2[] uv { get => Copy(m_uvs[0]); set => m_uvs[0] = Copy(value); }
        public Vector2[] uv2 { get => Copy(m_uvs[1]); set => m_uvs[1] = Copy(value); }
        public Vector2[] uv3 { get => Copy(m_uvs[2]); set => m_uvs[2] = Copy(value); }
        public Vector2[] uv4 { get => Copy(m_uvs[3]); set => m_uvs[3] = Copy(value); }
        public BoneWeight[] boneWeights { get => Copy(m_boneWeights); set => m_boneWeights = Copy(value); }

        // Setting the triangles makes them the one sub-mesh, as in the engine.
        public int[] triangles
        {
            get => m_subMeshes.Where(s => s.topology == MeshTopology.Triangles).SelectMany(s => s.indices.Select(i => i + s.baseVertex)).ToArray();
            set { m_subMeshes = new List<SubMesh> { new SubMesh { indices = Copy(value) } }; RecalculateBounds(); }
        }

        public int subMeshCount
        {
            get => m_subMeshes.Count;
            set
            {
                while (m_subMeshes.Count > value) m_subMeshes.RemoveAt(m_subMeshes.Count - 1);
                while (m_subMeshes.Count < value) m_subMeshes.Add(new SubMesh());
            }
        }

        public void SetVertices(List<Vector3> inVertices) => vertices = inVertices.ToArray();
        public void SetVertices(Vector3[] inVertices) => vertices = inVertices;
        public void SetNormals(List<Vector3> inNormals) => m_normals = inNormals.ToArray();
        public void SetColors(List<Color> inColors) => m_colors = inColors.ToArray();
        /// <summary>
        /// Only four uv channels exist here, so a channel from 4 to 7 throws
        /// IndexOutOfRangeException, while Unity accepts channels 0 to 7.
        /// </summary>
        public void SetUVs(int channel, List<Vector2> uvs) => m_uvs[channel] = uvs.ToArray();

        public void SetTriangles(int[] triangles, int submesh, bool calculateBounds = true, int baseVertex = 0) => SetIndices(triangles, MeshTopology.Triangles, submesh, calculateBounds, baseVertex);
        public void SetTriangles(List<int> triangles, int submesh, bool calculateBounds = true, int baseVertex = 0) => SetIndices(triangles.ToArray(), MeshTopology.Triangles, submesh, calculateBounds, baseVertex);
        public void SetIndices(int[] indices, MeshTopology topology, int submesh, bool calculateBounds = true, int baseVertex = 0)
        {
            if (submesh >= m_subMeshes.Count) subMeshCount = submesh + 1;
            m_subMeshes[submesh] = new SubMesh { indices = Copy(indices), topology = topology, baseVertex = baseVertex };
            if (calculateBounds) RecalculateBounds();
        }
        public int[] GetTriangles(int submesh) => m_subMeshes[submesh].topology == MeshTopology.Triangles ? GetIndices(submesh) : new int[0];
        public int[] GetIndices(int submesh) => m_subMeshes[submesh].indices.Select(i => i + m_subMeshes[submesh].baseVertex).ToArray();
        public uint GetIndexCount(int submesh) => (uint)m_subMeshes[submesh].indices.Length;
        public uint GetIndexStart(int submesh) => (uint)m_subMeshes.Take(submesh).Sum(s => s.indices.Length);
        public uint GetBaseVertex(int submesh) => (uint)m_subMeshes[submesh].baseVertex;

        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0) { bounds = default; return; }
            Vector3 min = m_vertices[0], max = m_vertices[0];
            foreach (var v in m_vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            var b = new Bounds();
            b.SetMinMax(min, max);
            bounds = b;
        }

        // Area-weighted vertex normals from the triangles of every sub-mesh.
        public void RecalculateNormals()
        {
            var n = new Vector3[m_vertices.Length];
            var tris = triangles;
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                int a = tris[i], b = tris[i + 1], c = tris[i + 2];
                var face = Vector3.Cross(m_vertices[b] - m_vertices[a], m_vertices[c] - m_vertices[a]);
                n[a] += face; n[b] += face; n[c] += face;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_normals = n;
        }

        // Tangents along the first uv channel's u direction, orthogonalised against the normals.
        public void RecalculateTangents()
        {
            var uv0 = m_uvs[0];
            if (uv0.Length != m_vertices.Length || m_normals.Length != m_vertices.Length) return;
            var t = new Vector3[m_vertices.Length];
            var bt = new Vector3[m_vertices.Length];
            var tris = triangles;
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                int a = tris[i], b = tris[i + 1], c = tris[i + 2];
                Vector3 e1 = m_vertices[b] - m_vertices[a], e2 = m_vertices[c] - m_vertices[a];
                Vector2 d1 = uv0[b] - uv0[a], d2 = uv0[c] - uv0[a];
                float det = d1.x * d2.y - d2.x * d1.y;
                if (Mathf.Abs(det) < 1e-12f) continue;
                var sdir = (e1 * d2.y - e2 * d1.y) / det;
                var tdir = (e2 * d1.x - e1 * d2.x) / det;
                t[a] += sdir; t[b] += sdir; t[c] += sdir;
                bt[a] += tdir; bt[b] += tdir; bt[c] += tdir;
            }
            m_tangents = new Vector4[m_vertices.Length];
            for (int i = 0; i < t.Length; i++)
            {
                var n = m_normals[i];
                var tan = (t[i] - n * Vector3.Dot(n, t[i])).normalized;
                float w = Vector3.Dot(Vector3.Cross(n, t[i]), bt[i]) < 0f ? -1f : 1f;
                m_tangents[i] = new Vector4(tan.x, tan.y, tan.z, w);
            }
        }

        /// <summary>
        /// Optimize leaves the vertex and index order untouched here, while Unity may reorder them
        /// for rendering speed.
        /// </summary>
        public void Optimize() { }
        public void MarkDynamic() { }
        /// <summary>
        /// The arrays stay readable after this call here; in Unity, marking the mesh no longer
        /// readable frees its CPU data, so reading vertices afterwards fails.
        /// </summary>
        public void UploadMeshData(bool markNoLongerReadable) { if (markNoLongerReadable) isReadable = false; }

        /// <summary>
        /// hasLightmapData is ignored here; in Unity it makes each part's second uv channel be
        /// scaled and offset by the instance's lightmapScaleOffset, which this CombineInstance
        /// lacks.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true, bool hasLightmapData = false)
        {
            var parts = combine.Where(c => c.mesh != null).ToArray();
            bool hasNormals = parts.Any(c => c.mesh.m_normals.Length > 0), hasTangents = parts.Any(c => c.mesh.m_tangents.Length > 0), hasColors = parts.Any(c => c.mesh.m_colors.Length > 0);
            var hasUv = Enumerable.Range(0, m_uvs.Length).Select(ch => parts.Any(c => c.mesh.m_uvs[ch].Length > 0)).ToArray();
            var verts = new List<Vector3>(); var norms = new List<Vector3>(); var tans = new List<Vector4>(); var cols = new List<Color>();
            var uvs = Enumerable.Range(0, m_uvs.Length).Select(_ => new List<Vector2>()).ToArray();
            var subs = new List<SubMesh>();
            foreach (var c in parts)
            {
                var m = c.mesh;
                var mat = useMatrices ? c.transform : Matrix4x4.identity;
                int offset = verts.Count, n = m.m_vertices.Length;
                for (int i = 0; i < n; i++)
                {
                    verts.Add(mat.MultiplyPoint3x4(m.m_vertices[i]));
                    if (hasNormals) norms.Add(i < m.m_normals.Length ? mat.MultiplyVector(m.m_normals[i]).normalized : Vector3.zero);
                    if (hasTangents)
                    {
                        var t4 = i < m.m_tangents.Length ? m.m_tangents[i] : Vector4.zero;
                        var t = mat.MultiplyVector(new Vector3(t4.x, t4.y, t4.z)).normalized;
                        tans.Add(new Vector4(t.x, t.y, t.z, t4.w));
                    }
                    if (hasColors) cols.Add(i < m.m_colors.Length ? m.m_colors[i] : Color.white);
                    for (int ch = 0; ch < uvs.Length; ch++) if (hasUv[ch]) uvs[ch].Add(i < m.m_uvs[ch].Length ? m.m_uvs[ch][i] : Vector2.zero);
                }
                var picked = c.subMeshIndex >= 0 && c.subMeshIndex < m.m_subMeshes.Count ? new[] { m.m_subMeshes[c.subMeshIndex] } : m.m_subMeshes.ToArray();
                foreach (var s in picked)
                {
                    var idx = s.indices.Select(i => i + s.baseVertex + offset).ToArray();
                    if (mergeSubMeshes && subs.Count > 0) subs[0].indices = subs[0].indices.Concat(idx).ToArray();
                    else subs.Add(new SubMesh { indices = idx, topology = s.topology });
                }
            }
            m_vertices = verts.ToArray(); m_normals = norms.ToArray(); m_tangents = tans.ToArray(); m_colors = cols.ToArray();
            for (int ch = 0; ch < uvs.Length; ch++) m_uvs[ch] = uvs[ch].ToArray();
            m_subMeshes = subs.Count > 0 ? subs : new List<SubMesh> { new SubMesh() };
            RecalculateBounds();
        }
    }
}
