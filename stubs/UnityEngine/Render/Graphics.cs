// Stand-in for UnityEngine.Graphics and GL: the draw, blit and copy calls do nothing, since
// nothing is drawn.
namespace UnityEngine
{
    public static partial class Graphics
    {
        /// <summary>
        /// Only GetGPUProjectionMatrix returns anything, and it passes its input back.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void CopyTexture(Texture src, Texture dst) { }
        public static void CopyTexture(Texture src, int srcElement, Texture dst, int dstElement) { }
        public static void CopyTexture(Texture src, int srcElement, int srcMip, Texture dst, int dstElement, int dstMip) { }
        public static void ExecuteCommandBuffer(Rendering.CommandBuffer buffer) { }
        public static void DrawMeshInstancedIndirect(Mesh mesh, int submeshIndex, Material material, Bounds bounds, ComputeBuffer bufferWithArgs, int argsOffset, MaterialPropertyBlock properties, Rendering.ShadowCastingMode castShadows, bool receiveShadows, int layer, Camera camera) { }
        public static void DrawMeshInstancedProcedural(Mesh mesh, int submeshIndex, Material material, Bounds bounds, int count, MaterialPropertyBlock properties, Rendering.ShadowCastingMode castShadows, bool receiveShadows, int layer, Camera camera) { }
    }

    public static partial class GL
    {
        /// <summary>
        /// Returns the matrix unchanged, whereas Unity adapts it to the graphics API's depth range
        /// and clip-space y direction.
        /// </summary>
        public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) => proj;
    }
}
