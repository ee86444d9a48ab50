using UnityEngine;

namespace meldefen.Meshing
{
    /// <summary>
    /// Builds simple primitive meshes.
    /// </summary>
    public static class MeshGenerator
    {
        /// <summary>
        /// A flat quad on the XZ plane centred on the origin, facing up, with UVs over its corners.
        /// </summary>
        public static Mesh MakeQuadXZMesh(float sizeX, float sizeZ)
        {
            float x = sizeX / 2f, z = sizeZ / 2f;
            var mesh = new Mesh();
            mesh.vertices = new[] { new Vector3(-x, 0, -z), new Vector3(-x, 0, z), new Vector3(x, 0, z), new Vector3(x, 0, -z) };
            mesh.uv = new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
            mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            return mesh;
        }
    }
}
