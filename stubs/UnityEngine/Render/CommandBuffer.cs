// Stand-in for UnityEngine.Rendering.CommandBuffer and the render-target identifiers it takes:
// the recorded commands do nothing, since nothing is drawn.
using System;

namespace UnityEngine.Rendering
{
    /// <summary>
    /// Identifiers keep only a built-in type or a property id; unlike Unity, they have no
    /// conversion from a texture or a name and no equality test.
    /// </summary>
    public enum CameraEvent { BeforeLighting = 6, AfterLighting = 7 }
    public enum BuiltinRenderTextureType { PropertyName = -4, RenderTexture = -2, None = 0, CameraTarget = 2, GBuffer0 = 10, GBuffer1 = 11, GBuffer2 = 12, MotionVectors = 15 }

    public struct RenderTargetIdentifier
    {
        readonly BuiltinRenderTextureType m_type;
        readonly int m_id;

        RenderTargetIdentifier(BuiltinRenderTextureType type, int nameID) { m_type = type; m_id = nameID; }

        public static implicit operator RenderTargetIdentifier(BuiltinRenderTextureType type) => new RenderTargetIdentifier(type, 0);
        public static implicit operator RenderTargetIdentifier(int nameID) => new RenderTargetIdentifier(BuiltinRenderTextureType.PropertyName, nameID);
    }

    public partial class CommandBuffer : IDisposable
    {
        public string name { get; set; }
        public void Clear() { }
        public void Release() { }
        public void Dispose() { }

        public void GetTemporaryRT(int nameID, int width, int height) { }
        public void ReleaseTemporaryRT(int nameID) { }
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest) { }
        public void SetRenderTarget(RenderTargetIdentifier color, RenderTargetIdentifier depth) { }
        public void SetRenderTarget(RenderTargetIdentifier[] colors, RenderTargetIdentifier depth) { }
        public void DrawMeshInstanced(Mesh mesh, int submeshIndex, Material material, int shaderPass, Matrix4x4[] matrices, int count, MaterialPropertyBlock properties) { }
        public void DrawMeshInstancedProcedural(Mesh mesh, int submeshIndex, Material material, int shaderPass, int count, MaterialPropertyBlock properties) { }
        public void SetComputeBufferParam(ComputeShader computeShader, int kernelIndex, int nameID, ComputeBuffer buffer) { }
        public void SetComputeIntParam(ComputeShader computeShader, int nameID, int val) { }
        public void SetComputeFloatParam(ComputeShader computeShader, int nameID, float val) { }
        public void DispatchCompute(ComputeShader computeShader, int kernelIndex, int threadGroupsX, int threadGroupsY, int threadGroupsZ) { }
        /// <summary>
        /// The counter is set at once, whereas Unity sets it only when the buffer is executed.
        /// </summary>
        public void SetBufferCounterValue(ComputeBuffer buffer, uint counterValue) => buffer.SetCounterValue(counterValue);
        public void CopyCounterValue(ComputeBuffer src, ComputeBuffer dst, uint dstOffsetBytes) => ComputeBuffer.CopyCount(src, dst, (int)dstOffsetBytes);
    }
}
