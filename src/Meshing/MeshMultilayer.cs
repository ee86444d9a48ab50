using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Meshing
{
    /// <summary>
    /// Stacks copies of meshes into layered shells.
    /// </summary>
    public static class MeshMultilayer
    {
        /// <summary>
        /// For each mesh, one mesh holding layerCount copies raised perLayerOffset apart, each
        /// copy's layer fraction (0 for the first, 1 for the last) written where fracType says.
        /// </summary>
        public static List<Mesh> MakeLayers(List<Mesh> meshes, int layerCount, float perLayerOffset, eLayerFracIDType fracType)
        {
            var result = new List<Mesh>(meshes.Count);
            foreach (Mesh mesh in meshes)
            {
                var layers = new CombineInstance[layerCount];
                for (int i = 0; i < layerCount; i++)
                {
                    Mesh layer = Object.Instantiate(mesh);
                    if (fracType == eLayerFracIDType.UV4y)
                    {
                        float frac = layerCount > 1 ? i / (float)(layerCount - 1) : 0f;
                        var uv4 = new Vector2[layer.vertexCount];
                        for (int v = 0; v < uv4.Length; v++) uv4[v] = new Vector2(0f, frac);
                        layer.uv4 = uv4;
                    }
                    layers[i] = new CombineInstance { mesh = layer, transform = Matrix4x4.Translate(Vector3.up * perLayerOffset * i) };
                }

                var combined = new Mesh { name = mesh.name };
                combined.CombineMeshes(layers, true, true);
                result.Add(combined);
            }
            return result;
        }
    }
}
