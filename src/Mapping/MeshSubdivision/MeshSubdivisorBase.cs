/*
 * Shared machinery for the mesh subdividers: working copies of a mesh's vertex attributes, a cache
 * of edge midpoints, and write-back to the mesh. A subclass sets mesh and localToWorldMatrix and
 * calls InitArrays. Its Subdivide then creates the midpoint cache, adds midpoints with
 * GetNewVertex4 and triangles with AddNewTriangle, and ends with ApplyChanges and CleanUp. Each
 * optional attribute list grows alongside vertices only when the source mesh had that attribute,
 * which keeps all non-empty lists the same length.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using En = System.Linq.Enumerable;

namespace meldefen.Mapping.MeshSubdivision
{
    public abstract class MeshSubdivisorBase
    {
        /// <summary>
        /// Plain struct of three vertex indices. Its default equality compares all three fields in
        /// order, so (1,2,3) and (2,3,1) are different Tri values.
        /// </summary>
        protected struct Tri
        {
            public int i1;
            public int i2;
            public int i3;

            public Tri(int i1, int i2, int i3)
            {
                this.i1 = i1;
                this.i2 = i2;
                this.i3 = i3;
            }
        }

        protected List<Vector3> vertices;
        protected List<Vector3> normals;
        protected List<Color>   colors;
        protected List<Vector2> uv;
        protected List<Vector2> uv4;
        protected List<Vector2> uv2;
        protected List<int>     indices;

        /// <summary>
        /// Keys pack an ordered index pair as (first &lt;&lt; 16) | second; values are the index of
        /// the midpoint vertex made for that edge.
        /// </summary>
        protected Dictionary<uint, int> newVertices;

        protected Mesh mesh;
        protected Matrix4x4 localToWorldMatrix;

        public abstract void Subdivide();

        protected virtual void InitArrays()
        {
            vertices = new List<Vector3>();
            for (int i = 0; i < mesh.vertexCount; i++)
            {
                // Vertices pass through localToWorldMatrix; with the identity matrix the
                // subdivision stays in mesh space.
                vertices.Add(localToWorldMatrix.MultiplyPoint3x4(mesh.vertices[i]));
            }

            // Normals use the inverse transpose so they stay perpendicular to surfaces under
            // non-uniform scale, then are renormalized.
            Matrix4x4 normalMatrix = localToWorldMatrix.inverse.transpose;
            normals = new List<Vector3>(mesh.normals.Select(n => normalMatrix.MultiplyVector(n).normalized));
            colors = new List<Color>(mesh.colors);
            uv = new List<Vector2>(mesh.uv);
            uv4 = new List<Vector2>(mesh.uv4);
            uv2 = new List<Vector2>(mesh.uv2);

            indices = new List<int>();
        }

        protected void CleanUp()
        {
            vertices = null;
            normals = null;
            colors = null;
            uv = null;
            uv4 = null;
            uv2 = null;
            indices = null;
        }

        protected virtual void ApplyChanges()
        {
            // Triangles are assigned last, after the new vertex array, so every index already has
            // a vertex to refer to. Attribute lists left empty leave the mesh's own data as it
            // was.
            mesh.vertices = vertices.ToArray();

            if (normals.Count > 0)
                mesh.normals = normals.ToArray();

            if (colors.Count > 0)
                mesh.colors = colors.ToArray();

            if (uv.Count > 0)
                mesh.uv = uv.ToArray();

            if (uv4.Count > 0)
                mesh.uv4 = uv4.ToArray();

            if (uv2.Count > 0)
                mesh.uv2 = uv2.ToArray();

            mesh.triangles = indices.ToArray();
        }

        public static Mesh DuplicateMesh(Mesh mesh)
        {
            // Instantiate returns a separate Mesh copy, so a subdivider can work on it without
            // writing into the source mesh.
            return GameObject.Instantiate(mesh);
        }

        protected virtual int GetNewVertex4(int i1, int i2)
        {
            int newIndex = vertices.Count;
            // Example: i1 = 2 and i2 = 5 give 2 << 16 | 5 = 131077, while the reverse order gives
            // 5 << 16 | 2 = 327682. Both keys are checked, so the edge gets one midpoint from
            // either direction, stored under the order of the first request.
            uint equivIndex = (uint)((i1 << 16) | i2);
            uint equivIndexEquiv = (uint)((i2 << 16) | i1);

            if (newVertices.ContainsKey(equivIndexEquiv))
            {
                return newVertices[equivIndexEquiv];
            }
            if (newVertices.ContainsKey(equivIndex))
            {
                return newVertices[equivIndex];
            }

            newVertices.Add(equivIndex, newIndex);
            // The new vertex index equals the list count read before this Add, which is the value
            // just stored in the cache.
            vertices.Add(GetNewVertexPosition(vertices[i1], vertices[i2]));

            if (normals.Count > 0)
            {
                // Normals are summed and normalized rather than halved, which gives the same
                // direction; colors and UVs are plain averages.
                normals.Add((normals[i1] + normals[i2]).normalized);
            }

            if (colors.Count > 0)
            {
                colors.Add((colors[i1] + colors[i2]) * 0.5f);
            }

            if (uv.Count > 0)
            {
                uv.Add((uv[i1] + uv[i2]) * 0.5f);
            }
            if (uv4.Count > 0)
            {
                uv4.Add((uv4[i1] + uv4[i2]) * 0.5f);
            }
            if (uv2.Count > 0)
            {
                uv2.Add((uv2[i1] + uv2[i2]) * 0.5f);
            }

            return newIndex;
        }

        protected virtual Vector3 GetNewVertexPosition(Vector3 oldVert1, Vector3 oldVert2)
        {
            return (oldVert1 + oldVert2) * 0.5f;
        }

        protected virtual void AddNewTriangle(Tri tri)
        {
            indices.Add(tri.i1);
            indices.Add(tri.i2);
            indices.Add(tri.i3);
        }
    }
}
