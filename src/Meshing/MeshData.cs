/*
 * Holds a mesh as two flat lists: vertices, and triangles whose indices point into the vertex
 * list. These lists are built from Unity meshes or Triangle.NET meshes and turned back into Unity
 * meshes. Every parse appends, so one instance can gather several sources. Unity meshes share
 * vertices through their indices, while each Triangle.NET triangle gets three new vertices.
 * ReconstructUnityMesh groups the triangles, compacts the vertices each group uses with
 * SeparateTriangles and writes the arrays in ConstructMesh. The + operator appends a copy of one
 * instance to another.
 */
using System.Collections.Generic;
using meldefen.Math3d;
using System.Linq;
using System;
using UnityEngine;
using Unity.Burst;
using Unity.Jobs;
using Unity.Collections;
using TriangleNet.Meshing;
using TriangleNet.Topology;

namespace meldefen.Meshing
{
    /// <summary> Parses a UnityEngine.Mesh into a list of vertices and triangles.
    /// </summary>
    public class MeshData
    {
        public int vertexCount { get => vertexSet.Count; }
        public int triangleCount { get => triangleSet.Count; }

        public List<VertexData> vertexSet = new List<VertexData>();
        public List<TriangleData> triangleSet = new List<TriangleData>();

        public MeshData()
        {

        }

        public MeshData(Mesh mesh)
        {
            ParseMesh(mesh);
        }

        public MeshData(List<Mesh> mesh)
        {
            // Meshes are parsed in list order, and each one's indices are offset by the vertices
            // of the meshes before it.
            mesh.ForEach(m => ParseMesh(m));
        }

        public MeshData(IMesh triNetMesh)
        {
            ParseTriangleNETMesh(triNetMesh);
        }

        #region Input

        /// <summary> Parse the mesh into a list of vertices and a list of triangles
        /// </summary>
        public void ParseMesh(Mesh mesh)
        {
            // Appended data shifts this mesh's indices: if 4 vertices are already stored, its
            // index 0 becomes 4.
            int vertexOffset = vertexSet.Count;
            for (int i = 0; i < mesh.vertexCount; i++)
            {
                vertexSet.Add(new VertexData(i, mesh));
            }

            // mesh.triangles lists three indices per triangle across all submeshes, so the submesh
            // split is not kept.
            var triangleCount = mesh.triangles.Length / 3;
            for (int j = 0; j < triangleCount; j++)
            {
                var triIndices = new int[] { mesh.triangles[j * 3] + vertexOffset, mesh.triangles[(j * 3) + 1] + vertexOffset, mesh.triangles[(j * 3) + 2] + vertexOffset };
                var verts = new VertexData[] { vertexSet[triIndices[0]], vertexSet[triIndices[1]], vertexSet[triIndices[2]] };

                triangleSet.Add(new TriangleData(triIndices, verts));
            }
        }

        public void ParseRegionOfTriangleNETMesh(IMesh meshRepresentation, int regionID)
        {
            foreach (var nT in meshRepresentation.Triangles)
            {
                // Only triangles whose Label equals regionID are added.
                if (nT.Label == regionID)
                {
                    ParseTNETTriangle(nT);
                }
            }
        }

        public void ParseTriangleNETMesh(IMesh meshRepresentation)
        {
            foreach (var nT in meshRepresentation.Triangles)
            {
                ParseTNETTriangle(nT);
            }
        }

        protected void ParseTNETTriangle(Triangle triangle)
        {
            TriangleNet.Geometry.Vertex v0 = triangle.GetVertex(0);
            TriangleNet.Geometry.Vertex v1 = triangle.GetVertex(1);
            TriangleNet.Geometry.Vertex v2 = triangle.GetVertex(2);

            VertexData[] nvs = new VertexData[3];
            // Triangle.NET X and Y become Unity X and Z on the Y = 0 plane, and the corners are
            // stored in reverse order, which reverses the winding.
            nvs[2] = new VertexData(new Vector3((float)v0.X, 0, (float)v0.Y));
            nvs[1] = new VertexData(new Vector3((float)v1.X, 0, (float)v1.Y));
            nvs[0] = new VertexData(new Vector3((float)v2.X, 0, (float)v2.Y));

            // Vertices are never shared between triangles, so n triangles add 3n vertices.
            vertexSet.Add(nvs[0]);
            vertexSet.Add(nvs[1]);
            vertexSet.Add(nvs[2]);

            int[] nIs = new int[3];
            nIs[0] = vertexSet.Count - 3;
            nIs[1] = vertexSet.Count - 2;
            nIs[2] = vertexSet.Count - 1;

            TriangleData tData = new TriangleData(nIs, nvs);
            triangleSet.Add(tData);
        }

        #endregion Input

        #region Output

        public List<Mesh> ReconstructUnityMesh(bool splitIntoSmallMeshes = true)
        {
            var unityMeshes = new List<Mesh>();

            // SeparateTriangles calls ExchangeVertex on every triangle it is given, and those
            // triangles are the results of Copy, not the entries of triangleSet.
            List<TriangleData> trianglesCopy = new List<TriangleData>();
            foreach (var t in triangleSet)
            {
                trianglesCopy.Add(t.Copy(this.vertexSet));
            }

            if (splitIntoSmallMeshes)
            {
                // A cut of at most 21666 triangles uses at most 64998 vertices, which stays within
                // the 65534 limit below which ConstructMesh keeps 16-bit indices.
                var smallCuts = trianglesCopy.Split(21666);

                foreach (var smallCut in smallCuts)
                {
                    var buildMe = SeparateTriangles(smallCut);
                    unityMeshes.Add(ConstructMesh(buildMe));
                }
            }
            else
            {
                var buildMe = SeparateTriangles(trianglesCopy);
                unityMeshes.Add(ConstructMesh(buildMe));
            }

            return unityMeshes;
        }

        /// <summary>
        /// Builds a MeshData holding only the vertices the given triangles use, renumbered from 0
        /// in order of their old index. Unused vertices are dropped, and a vertex shared by several
        /// triangles still gets one copy. For example, triangles using old vertices 5, 9 and 12 end
        /// up using 0, 1 and 2. The returned triangleSet is the triangleCut list itself.
        /// </summary>
        MeshData SeparateTriangles(List<TriangleData> triangleCut)
        {
            MeshData cutMesh = new MeshData();

            List<VertexData> newVertSet = new List<VertexData>();
            // This is indexed by old vertex index, so every triangle index must be below
            // vertexSet.Count.
            var vertTriSet = new List<TriangleData>[vertexSet.Count];

            foreach (TriangleData t in triangleCut)
            {
                for (int ii = 0; ii < 3; ii++)
                {
                    int ci = t.indices[ii];
                    if (vertTriSet[ci] == null)
                    {
                        vertTriSet[ci] = new List<TriangleData>();
                    }

                    vertTriSet[ci].Add(t);
                }
            }

            for (int i = 0; i < vertexSet.Count; i++)
            {
                if ((vertTriSet[i] != null) && vertTriSet[i].Count > 0)
                {
                    var old = vertexSet[i];
                    var copy = vertexSet[i].Copy();

                    int newIndex = newVertSet.Count;
                    newVertSet.Add(copy);

                    foreach (TriangleData t in vertTriSet[i])
                    {
                        t.ExchangeVertex(old, copy, newIndex);
                    }
                }
            }

            cutMesh.vertexSet = newVertSet;
            cutMesh.triangleSet = triangleCut;
            return cutMesh;
        }

        Mesh ConstructMesh(MeshData cutData)
        {
            var outputMesh = new Mesh();
            outputMesh.name = "MeshDataMesh";

            int nvc = cutData.vertexSet.Count;
            // Above 65534 vertices, 16-bit indices cannot address them all, so 32-bit indices are
            // used.
            outputMesh.indexFormat = (nvc > 65534) ? UnityEngine.Rendering.IndexFormat.UInt32 : UnityEngine.Rendering.IndexFormat.UInt16;

            int[] triangles = new int[cutData.triangleSet.Count * 3];

            Vector3[] nv = new Vector3[nvc];
            Vector3[] normals = new Vector3[nvc];
            Vector4[] tangents = new Vector4[nvc];
            Color[] colors = new Color[nvc];
            Vector2[] uv = new Vector2[nvc];
            Vector2[] uv2 = new Vector2[nvc];
            Vector2[] uv3 = new Vector2[nvc];
            Vector2[] uv4 = new Vector2[nvc];

            for (int i = 0; i < nvc; i++)
            {
                VertexData cutMeshNV = cutData.vertexSet[i];
                nv[i] = cutMeshNV.position;
                normals[i] = cutMeshNV.normal;
                tangents[i] = cutMeshNV.tangent;
                colors[i] = cutMeshNV.color;
                uv[i] = cutMeshNV.uv;
                uv2[i] = cutMeshNV.uv2;
                uv3[i] = cutMeshNV.uv3;
                uv4[i] = cutMeshNV.uv4;
            }

            for (int i = 0; i < cutData.triangleSet.Count; i++)
            {
                for (int ii = 0; ii < 3; ii++)
                {
                    triangles[(i * 3) + ii] = cutData.triangleSet[i].indices[ii];
                }
            }

            // Vertices are assigned before triangles because the mesh rejects triangle indices
            // beyond its current vertex count.
            outputMesh.vertices = nv;
            outputMesh.normals = normals;
            outputMesh.tangents = tangents;
            outputMesh.colors = colors;

            outputMesh.uv = uv;
            outputMesh.uv2 = uv2;
            outputMesh.uv3 = uv3;
            outputMesh.uv4 = uv4;

            outputMesh.triangles = triangles;
            outputMesh.RecalculateBounds();

            return outputMesh;
        }
        #endregion Output

        #region Operations
        /// <summary> Add Mesh Data </summary>
        public static MeshData operator +(MeshData md1, MeshData md2)
        {
            // md2 is copied so renumbering leaves it untouched, but md1 itself is changed and
            // returned, so a + b grows a.
            MeshData summand = md2.Copy();
            // This is the position where summand's first vertex lands, and it is passed to
            // Renumber for each copied triangle.
            int vertexOffset = md1.vertexCount;

            // modify copied data indices
            summand.triangleSet.ForEach((t) =>
            {
                t.Renumber(vertexOffset);
            });

            md1.vertexSet.AddRange(summand.vertexSet);
            md1.triangleSet.AddRange(summand.triangleSet);

            return md1;
        }

        public MeshData Copy()
        {
            MeshData cMeshData = new MeshData();

            List<TriangleData> newTriangles = new List<TriangleData>();
            List<VertexData> newVertices = new List<VertexData>();

            // Vertices are copied first because each triangle's Copy takes the new vertex list.
            vertexSet.ForEach((v) => { newVertices.Add(v.Copy()); });
            triangleSet.ForEach((t) => { newTriangles.Add(t.Copy(newVertices)); });

            cMeshData.vertexSet = newVertices;
            cMeshData.triangleSet = newTriangles;

            return cMeshData;
        }

        #endregion Operations

        #region Queries
        public Bounds GetBounds()
        {
            return Queries.GetBounds(GetVertexPositions());
        }

        public List<Vector3> GetVertexPositions()
        {
            return vertexSet.Select(v => v.position).ToList();
        }
        #endregion Queries
    }
}
