using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Meshing
{
    /// <summary>
    /// Normals smoothed across vertices that share a position.
    /// </summary>
    public static class MeshSmoother
    {
        /// <summary>
        /// Writes into normals each vertex's normal: the area-weighted normals of its own faces,
        /// plus those of the other vertices at its position whose normal lies within the angle
        /// (in degrees) of its own, so hard edges sharper than the angle stay hard.
        /// </summary>
        public static void RecalculateNormals(Vector3[] vertices, Vector3[] normals, int[] triangles, float angle)
        {
            var own = new Vector3[vertices.Length];
            for (int t = 0; t + 2 < triangles.Length; t += 3)
            {
                int a = triangles[t], b = triangles[t + 1], c = triangles[t + 2];
                Vector3 faceNormal = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
                own[a] += faceNormal;
                own[b] += faceNormal;
                own[c] += faceNormal;
            }

            var byPosition = new Dictionary<Vector3, List<int>>();
            for (int i = 0; i < vertices.Length; i++)
            {
                if (!byPosition.TryGetValue(vertices[i], out var list))
                    byPosition[vertices[i]] = list = new List<int>();
                list.Add(i);
            }

            for (int i = 0; i < vertices.Length && i < normals.Length; i++)
            {
                Vector3 sum = Vector3.zero;
                foreach (int j in byPosition[vertices[i]])
                    if (j == i || Vector3.Angle(own[i], own[j]) <= angle)
                        sum += own[j];
                normals[i] = sum.normalized;
            }
        }
    }
}
