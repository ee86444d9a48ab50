/*
 * For decal meshes, replaces the base baker's camo UV4 with a per-triangle flag of 0 or 1 that
 * tells whether the texture's U coordinate increases along object-space Z.
 */
using System;
using System.Linq;
using UnityEngine;



namespace meldefen.Regiments.Units.Rigging
{
    public class UnitDecalMeshBaker : UnitMeshBaker
    {
        public UnitDecalMeshBaker(GameObject sourceObject) : base(sourceObject)
        {
        }

        protected override void AssignUV4s(Mesh processedMesh, ModelPart part, Vector3[] vertices)
        {
            Vector2[] uvs = new Vector2[processedMesh.vertexCount];
            Vector2[] origUVs = processedMesh.uv;
            Vector3[] origNormals = processedMesh.normals;
            int[] origTriangles = processedMesh.triangles;
            Vector3[] origVertices = vertices;

            int trianglesCount = origTriangles.Length / 3;
            for (int i = 0; i < trianglesCount; i++)
            {
                (Vector3, int)[] preSortData = new (Vector3, int)[3];
                preSortData[0] = (  origVertices[ origTriangles[i * 3] ], origTriangles[i * 3]);
                preSortData[1] = (  origVertices[ origTriangles[i * 3 + 1] ], origTriangles[i * 3 + 1]);
                preSortData[2] = ( origVertices[ origTriangles[i * 3 + 2] ], origTriangles[i * 3 + 2]);

                (Vector3, int)[] sortedVertices = preSortData.ToArray();
                
                Array.Sort( sortedVertices, delegate((Vector3, int) v1, (Vector3, int) v2)
                {
                    return v1.Item1.z.CompareTo(v2.Item1.z);
                });

                // Compares U at the highest-z and lowest-z corners. For example, with z of 0, 1
                // and 2 and U of 0.2 and 0.8 at the two ends, oneToZero is true and all three
                // corners get (1, 0). Equal U values give (0, 0).
                bool oneToZero = ( origUVs[sortedVertices[2].Item2].x > origUVs[sortedVertices[0].Item2].x );

                // A vertex shared by several triangles keeps the flag of the last triangle
                // written. Vertices no triangle references stay at (0, 0).
                uvs[preSortData[0].Item2] = new Vector2(oneToZero ? 1 : 0, 0);
                uvs[preSortData[1].Item2] = new Vector2(oneToZero ? 1 : 0, 0);
                uvs[preSortData[2].Item2] = new Vector2(oneToZero ? 1 : 0, 0);
                
            }

            processedMesh.uv4 = uvs;
        }
    }
}
