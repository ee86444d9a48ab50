/*
 * Turns each flat mesh into its own closed solid. Both public methods map the list through
 * MakeVolume and differ only in the inverse flag. MakeVolume keeps the input vertices at indices 0
 * to n-1 and a raised copy at n to 2n-1. It then counts how often each edge is used and emits top,
 * bottom and wall triangles, recomputing normals and bounds last.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Meshing
{
    /// <summary>
    /// Extrudes flat meshes upward into closed volumes: the mesh as the bottom, a copy raised by
    /// the height as the top, and walls along the open edges.
    /// </summary>
    public class MeshToVolumeMesh
    {
        public List<Mesh> GetVolumeMeshes(List<Mesh> flatMeshes, float height)
        {
            return flatMeshes.Select(m => MakeVolume(m, height, false)).ToList();
        }

        /// <summary>
        /// The same volumes with every face turned inward.
        /// </summary>
        public List<Mesh> GetInverseVolumeMeshes(List<Mesh> flatMeshes, float height)
        {
            return flatMeshes.Select(m => MakeVolume(m, height, true)).ToList();
        }

        private Mesh MakeVolume(Mesh flat, float height, bool inverse)
        {
            Vector3[] baseVerts = flat.vertices;
            int[] baseTris = flat.triangles;
            int n = baseVerts.Length;

            var verts = new Vector3[n * 2];
            for (int i = 0; i < n; i++)
            {
                verts[i] = baseVerts[i];
                verts[i + n] = baseVerts[i] + Vector3.up * height;
            }

            // An edge used by one triangle lies on the outline and gets a wall, while one shared
            // by two lies inside. Keys put the smaller index first, so both directions of an edge
            // count together: triangles (0,1,2) and (2,1,3) give (1,2) a count of 2.
            var edgeUse = new Dictionary<(int, int), int>();
            for (int t = 0; t < baseTris.Length; t += 3)
                for (int e = 0; e < 3; e++)
                {
                    int a = baseTris[t + e], b = baseTris[t + (e + 1) % 3];
                    var key = a < b ? (a, b) : (b, a);
                    edgeUse[key] = edgeUse.TryGetValue(key, out int c) ? c + 1 : 1;
                }

            var tris = new List<int>(baseTris.Length * 2);
            for (int t = 0; t < baseTris.Length; t += 3)
            {
                int a = baseTris[t], b = baseTris[t + 1], c = baseTris[t + 2];
                tris.AddRange(new[] { a + n, b + n, c + n });
                // The bottom swaps b and c, so it faces opposite to the top copy.
                tris.AddRange(new[] { a, c, b });
                for (int e = 0; e < 3; e++)
                {
                    int p = baseTris[t + e], q = baseTris[t + (e + 1) % 3];
                    if (edgeUse[p < q ? (p, q) : (q, p)] != 1) continue;
                    // These two triangles join outline edge p-q to its raised copy, p+n to q+n,
                    // forming one wall quad.
                    tris.AddRange(new[] { p, q + n, q });
                    tris.AddRange(new[] { p, p + n, q + n });
                }
            }

            // Swapping two indices per triangle flips every face, walls included, before the
            // normals are computed.
            if (inverse)
                for (int t = 0; t < tris.Count; t += 3)
                    (tris[t + 1], tris[t + 2]) = (tris[t + 2], tris[t + 1]);

            var mesh = new Mesh { name = flat.name };
            mesh.vertices = verts;
            mesh.triangles = tris.ToArray();
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            return mesh;
        }
    }
}
