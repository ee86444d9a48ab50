/*
 * Filters an instance buffer on the GPU through the `CSMain` kernel into an append buffer of
 * visible entries, by distance range and optionally by frustum. It then copies the appended count
 * into an indirect-argument buffer. The order is: construct from ArgsData, then SetProps with the
 * input buffer. Each frame, the static PrepareForCull sets the shared camera values, then Cull
 * runs at once or PopulateCmdBuffer records the same steps. All cullers share one compute shader,
 * so per-culler values are rebound on every call. Release frees visPropBuffer and argsBuffer, but
 * not the input buffer.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace meldefen.Regiments.InstancedDrawers
{
    /*
    *  this object is responsible for accepting a GPU buffer of data, which it limits to only those elements which are in view and in range. This results
    *  in a set of buffers which can be placed into an indirect draw call for visiblity culled items
    */

    public class GPUCuller
    {
        protected static readonly int camPosID = Shader.PropertyToID("_CamPosition");
        protected static readonly int camMVPID = Shader.PropertyToID("_UNITY_MATRIX_MVP");
        protected static readonly int inputBufferID = Shader.PropertyToID("_AllPropsBuffer");
        protected static readonly int visBufferID = Shader.PropertyToID("_VisiblePropsBuffer");
        protected static readonly int propsCountID = Shader.PropertyToID("_PropsCount");
        protected static readonly int minDistID = Shader.PropertyToID("_MinDistance");
        protected static readonly int maxDistID = Shader.PropertyToID("_MaxDistance");
        protected static readonly int lodMultID = Shader.PropertyToID("_LODMult");
        protected static readonly int doFrustrumID = Shader.PropertyToID("_DoFrustrumCulling");


        //these cannot be released on construct/destruct--but must be released to avoid leaks. we destroy in the appropriate managers.
        public ComputeBuffer visPropBuffer { get; protected set; }
        public ComputeBuffer argsBuffer { get; protected set; }

        /// <summary>
        /// Not owned here, and Release leaves it untouched.
        /// </summary>
        protected ComputeBuffer inputBuffer;
        protected int length;
        protected uint[] args;
        protected ComputeShader CullingCS;
        protected int cullingKernel;
        protected uint threadsX;
        protected int threadGroups;
        protected float minDist;
        protected float maxDist;
        protected bool doFrustrumCulling;

        protected Camera mainCam;

        public GPUCuller(ArgsData argsData, float minDist, float maxDist, bool doFrustrumCulling = true)
        {
            this.minDist = minDist;
            this.maxDist = maxDist;
            this.doFrustrumCulling = doFrustrumCulling;

            mainCam = CameraMarkerManager.GetCamera(eCameraMarkers.Main);

            // The layout follows DrawMeshInstancedIndirect: index count, instance count, start
            // index, base vertex, start instance. The second slot is later replaced by the visible
            // count.
            args = new uint[5]
            {
                argsData.indexCount,    //index count
                1,  //forced to 1 because we only draw a single prop (mesh) per instanced call
                argsData.indexStart,    //start index
                argsData.baseVertex,    //base vertex
                0 //filled by compute shader
            };

            // Holds five uints of 4 bytes each, 20 bytes in all.
            argsBuffer = new ComputeBuffer(5, 4, ComputeBufferType.IndirectArguments);
            argsBuffer.SetData(args);

            CullingCS = ShaderInitializer.active.parameters.CullingCS;
            cullingKernel = CullingCS.FindKernel("CSMain");
        }

        public void SetProps( ComputeBuffer inputBuffer, int length )
        {
            this.length = length;

            // One thread per element. With 1000 elements and 64 threads per group, the kernel gets
            // 16 groups, and the real count goes to `_PropsCount`.
            CullingCS.GetKernelThreadGroupSizes(cullingKernel, out threadsX, out _, out _);
            threadGroups = Mathf.CeilToInt(length / (float)threadsX);

            this.inputBuffer = inputBuffer;

            if ( visPropBuffer != null ) visPropBuffer.Release();
            // Sized like the input with the same stride, so every element can be appended. A
            // repeat call frees the previous buffer first.
            visPropBuffer = new ComputeBuffer(length, inputBuffer.stride, ComputeBufferType.Append);


        }

        public void Release()
        {
            if ( visPropBuffer != null ) visPropBuffer.Release();
            if ( argsBuffer != null ) argsBuffer.Release();
        }

        public void Cull()
        {
            CullingCS.SetBuffer(cullingKernel, inputBufferID, inputBuffer);
            CullingCS.SetBuffer(cullingKernel, visBufferID, visPropBuffer);
            CullingCS.SetInt(propsCountID, length);
            CullingCS.SetFloat(minDistID, minDist);
            CullingCS.SetFloat(maxDistID, maxDist);
            CullingCS.SetInt(doFrustrumID, doFrustrumCulling ? 1 : 0);


            // An append buffer keeps its counter between dispatches, so it is reset here.
            // Otherwise appends would build up across frames.
            visPropBuffer.SetCounterValue(0);
            CullingCS.Dispatch(cullingKernel, threadGroups, 1, 1);

            // Byte offset 4 is the second uint, so the visible count becomes the instance count of
            // the indirect draw.
            ComputeBuffer.CopyCount(visPropBuffer, argsBuffer, 4);
        }

        public static void PrepareForCull()
        {
            ComputeShader CullingCS = ShaderInitializer.active.parameters.CullingCS;
            int cullingKernel = CullingCS.FindKernel("CSMain");

            Camera mainCam = CameraMarkerManager.GetCamera(eCameraMarkers.Main);
            // Projection times world-to-camera maps world positions to clip space. No model matrix
            // is included, so the kernel receives world-space input.
            var vpMatrix = mainCam.worldToCameraMatrix;
            var projMatrix = mainCam.projectionMatrix;
            var camMatrix = projMatrix * vpMatrix;

            CullingCS.SetMatrix(camMVPID, camMatrix);
            CullingCS.SetVector(camPosID, mainCam.transform.position);
            CullingCS.SetFloat(lodMultID, GLOBALS.LODMult);
        }

        public void PopulateCmdBuffer( CommandBuffer cmdBuffer )
        {
            cmdBuffer.SetComputeBufferParam(CullingCS, cullingKernel, inputBufferID, inputBuffer);
            cmdBuffer.SetComputeBufferParam(CullingCS, cullingKernel, visBufferID, visPropBuffer);
            cmdBuffer.SetComputeIntParam(CullingCS, propsCountID, length);
            cmdBuffer.SetComputeFloatParam(CullingCS, minDistID, minDist);
            cmdBuffer.SetComputeFloatParam(CullingCS, maxDistID, maxDist);
            cmdBuffer.SetComputeIntParam(CullingCS, doFrustrumID, doFrustrumCulling ? 1 : 0);

            // Recorded in the same reset, dispatch and copy order as Cull, and takes effect only
            // when the command buffer is executed.
            cmdBuffer.SetBufferCounterValue(visPropBuffer, 0);
            cmdBuffer.DispatchCompute(CullingCS, cullingKernel, threadGroups, 1, 1);

            cmdBuffer.CopyCounterValue(visPropBuffer, argsBuffer, 4);
        }
    }
}
