using UnityEngine;

namespace meldefen.Meshing
{
    /// <summary> One vertex of a MeshData, with every channel MeshData writes back.
    /// </summary>
    public class VertexData
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 tangent;
        public Color color;
        public Vector2 uv;
        public Vector2 uv2;
        public Vector2 uv3;
        public Vector2 uv4;

        public VertexData(Vector3 position)
        {
            this.position = position;
        }

        /// <summary> Reads vertex i of the mesh; a channel the mesh lacks stays default.
        /// </summary>
        public VertexData(int i, Mesh mesh)
        {
            position = mesh.vertices[i];
            normal = Channel(mesh.normals, i);
            tangent = Channel(mesh.tangents, i);
            color = Channel(mesh.colors, i);
            uv = Channel(mesh.uv, i);
            uv2 = Channel(mesh.uv2, i);
            uv3 = Channel(mesh.uv3, i);
            uv4 = Channel(mesh.uv4, i);
        }

        static T Channel<T>(T[] values, int i)
        {
            return (values != null && i < values.Length) ? values[i] : default(T);
        }

        public VertexData Copy()
        {
            return (VertexData)MemberwiseClone();
        }
    }
}
