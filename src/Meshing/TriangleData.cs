using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Meshing
{
    /// <summary> One triangle of a MeshData: three indices into its vertex list and the vertices
    /// they point at.
    /// </summary>
    public class TriangleData
    {
        public int[] indices;
        public VertexData[] vertices;

        public Vector3[] verticesAsVector3
        {
            get { return new Vector3[] { vertices[0].position, vertices[1].position, vertices[2].position }; }
        }

        public TriangleData(int[] indices, VertexData[] vertices)
        {
            this.indices = indices;
            this.vertices = vertices;
        }

        /// <summary> A copy with the same indices, pointing at the vertices of vertexSet.
        /// </summary>
        public TriangleData Copy(List<VertexData> vertexSet)
        {
            var nIndices = (int[])indices.Clone();
            var nVertices = new VertexData[] { vertexSet[nIndices[0]], vertexSet[nIndices[1]], vertexSet[nIndices[2]] };
            return new TriangleData(nIndices, nVertices);
        }

        /// <summary> Puts newVertex with newIndex where oldVertex was.
        /// </summary>
        public void ExchangeVertex(VertexData oldVertex, VertexData newVertex, int newIndex)
        {
            for (int i = 0; i < 3; i++)
            {
                if (vertices[i] == oldVertex)
                {
                    vertices[i] = newVertex;
                    indices[i] = newIndex;
                }
            }
        }

        /// <summary> Shifts every index by offset.
        /// </summary>
        public void Renumber(int offset)
        {
            for (int i = 0; i < 3; i++)
            {
                indices[i] += offset;
            }
        }
    }
}
