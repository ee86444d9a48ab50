/*
 * Supplies shared helpers for compute-shader processors. Subclasses must implement
 * ReleaseResources, build their render textures through MakeRenderTexture, and look up each kernel
 * once through KernelData, whose handle and thread-group sizes they use when dispatching.
 */
using UnityEngine;
using UnityEngine.Assertions;
using meldefen.Regiments;
using meldefen.DebugVisualization;
using meldefen.Math3d;

namespace meldefen.ComputeShaderProcessors
{
    /// <summary>
    /// Base class for processors that are using ComputishShaders.
    /// </summary>
    public abstract class CSProcessorBase
    {
        public abstract void ReleaseResources();

        /// <summary>
        /// 8-bit per channel ARGB texture in linear space.
        /// </summary>
        protected RenderTexture MakeRenderTexture(int resolutionX, int resolutionY, bool enableRW = false)
        {
            WPUtils.ReportRT(resolutionX, resolutionY, "CSProc");
            RenderTexture rt = new RenderTexture(resolutionX, resolutionY, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Linear);
            rt.useMipMap = false;
            rt.anisoLevel = 0;
            rt.antiAliasing = 1;
            rt.filterMode = FilterMode.Bilinear;
            // Random write access has to be chosen before Create is called. MapDamageCSP turns it
            // on only for the texture its kernels write to.
            rt.enableRandomWrite = enableRW;
            rt.Create();
            return rt;
        }

        protected class KernelData
        {
            public int handle;
            public IntVectors.Vector3i threads;

            public KernelData(ComputeShader cShader, string kernelID)
            {
                this.handle = cShader.FindKernel(kernelID);
                uint x, y, z;
                // Thread-group sizes come from the kernel's numthreads declaration. Callers divide
                // the texture resolution by them to get group counts.
                cShader.GetKernelThreadGroupSizes(this.handle, out x, out y, out z);
                this.threads = new IntVectors.Vector3i((int)x, (int)y, (int)z);
            }
        }

    }
}
