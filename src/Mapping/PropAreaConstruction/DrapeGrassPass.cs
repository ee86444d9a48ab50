/*
 * Builds and renders one ring of GPU-generated grass clumps. Setup lays a flat grid of base
 * positions into a GPU buffer and prepares an append buffer and an indirect-arguments buffer. Each
 * Generate binds the camera data and dispatches the compute kernel, which appends instance
 * matrices, then copies the appended count into the arguments. Draw renders the clump mesh from
 * those buffers with no readback to the CPU, so the calls must come in the order Setup, then
 * Generate, then Draw.
 */
using System;
using System.Collections.Generic;
using meldefen.Regiments.InstancedDrawers;
using Unity.Collections.LowLevel.Unsafe;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Serialization;

namespace meldefen.Mapping.PropAreaConstruction
{
    [Serializable]
    public class DrapeGrassPass
    {
        public Mesh clumpMesh;
        public Material material;
        public Material prepassMaterial;
        public Vector2 PosNoiseOffset;
        public float PosNoiseValue = 2f;
        
        protected readonly int propsBufferID = Shader.PropertyToID("_MeshProperties");
        protected readonly int positionsBufferID = Shader.PropertyToID("_MeshBasePositions");
        /// <summary>
        /// Stride of one appended instance element: a full Matrix4x4, 64 bytes.
        /// </summary>
        readonly int propsStride = UnsafeUtility.SizeOf(typeof(Matrix4x4));
        
        protected readonly int camPosID = Shader.PropertyToID("_CamPosition");
        protected readonly int camMVPID = Shader.PropertyToID("_UNITY_MATRIX_MVP");
        protected readonly int doFrustrumID = Shader.PropertyToID("_DoFrustrumCulling");
        protected readonly int posNoiseID = Shader.PropertyToID("_PosNoise");
        protected readonly int genStepID = Shader.PropertyToID("_GenStep");
        protected readonly int countID = Shader.PropertyToID("_TotalCount");
        protected readonly int boundsExtentsID = Shader.PropertyToID("_BoundsExtents");

        /// <summary>
        /// Provides positions data after generation - remains on GPU
        /// </summary>
        protected ComputeBuffer positionsBuffer;
        protected ComputeBuffer propsBuffer;
        const int positionsStride = sizeof(float) * 3;

        public ComputeBuffer argsBuffer { get; protected set; }
        /// <summary>
        /// Indirect draw arguments in this order: index count, instance count, start index, base
        /// vertex, start instance. Generate overwrites the instance count on the GPU.
        /// </summary>
        protected uint[] args;

        public ComputeShader GenerateCS;
        protected int generateKernel;
        protected MaterialPropertyBlock mpb;
        protected Camera mainCam;
        protected Vector3 boundsExtents;
        protected float scaleStart;
        protected float scaleEnd;
        protected int totalCount;
        protected float passStep;

        public bool isSetup { get; protected set; }

        public void Release()
        {
            if (propsBuffer != null) propsBuffer.Release();
            if (positionsBuffer != null) positionsBuffer.Release();
            if (argsBuffer != null) argsBuffer.Release();

            isSetup = false;
        }

        public void Setup(float step, float radiusFrom, float radiusTo)
        {
            var graphicsMod = GetQualityMod(SettingsManager.active.videoSettings.GrassQuality);
            
            // Example: quality 1 gives 0.8, so a radiusTo of 50 becomes 40 and the grid spans 80
            // units at the given step. Unknown quality values throw.
            var positions = GeneratePositions(step, radiusFrom, radiusTo * graphicsMod);
            scaleStart = radiusFrom;
            scaleEnd = radiusTo * graphicsMod;
            totalCount = positions.Count;
            passStep = step;

            // The margin over the mesh extents covers position noise on x and z and a fixed 125
            // vertically. The result is sent to the kernel as _BoundsExtents.
            boundsExtents = clumpMesh.bounds.extents 
                            + new Vector3(PosNoiseValue * 1.25f + PosNoiseOffset.x, 125, PosNoiseValue * 1.25f + PosNoiseOffset.y);

            // Runs after the new data is computed but before new buffers are created, freeing any
            // buffers from an earlier Setup. isSetup stays false until the end.
            Release();
            
            var argsData = new ArgsData(clumpMesh, 0);
            args = new uint[] { argsData.indexCount, 1, argsData.indexStart, argsData.baseVertex, 0 };
            argsBuffer = new ComputeBuffer(args.Length, sizeof(uint), ComputeBufferType.IndirectArguments);
            argsBuffer.SetData(args);

            //get our kernels
            generateKernel = GenerateCS.FindKernel("CSMain");

            positionsBuffer = new ComputeBuffer(totalCount, positionsStride);
            positionsBuffer.SetData(positions);
            
            // Capacity is one matrix per base position.
            propsBuffer = new ComputeBuffer(totalCount, propsStride, ComputeBufferType.Append);
            mpb = new MaterialPropertyBlock(); 
            mpb.SetBuffer(propsBufferID, propsBuffer);

            isSetup = true;
        }

        public void Generate()
        {
            // The camera is looked up once and cached. In play mode it uses the main camera
            // marker, otherwise the editor one.
            if (mainCam == null)
                mainCam = Application.isPlaying 
                    ? CameraMarkerManager.GetCamera(eCameraMarkers.Main, false) 
                    : CameraMarkerManager.GetCamera(eCameraMarkers.Editor, false);

            CSSetup();

            // Resetting the append counter stops matrices from earlier dispatches from adding up.
            propsBuffer.SetCounterValue(0);

            GenerateCS.GetKernelThreadGroupSizes(generateKernel, out var threadGroupSize, out _, out _);
            // Example: 6400 positions with a group size of 64 give 100 groups. Rounding up covers
            // any remainder.
            int threadGroupsX = Mathf.CeilToInt((float)totalCount / (float)threadGroupSize);
            GenerateCS.Dispatch(generateKernel, threadGroupsX, 1, 1);

            // Writes the number of appended matrices at byte offset 4, which is the instance-count
            // slot of args.
            ComputeBuffer.CopyCount(propsBuffer, argsBuffer, sizeof(uint));
        }

        public void Draw(bool prepass)
        {
            var posNoiseData = new Vector4(PosNoiseOffset.x, PosNoiseOffset.y, 
                PosNoiseValue, 1);
            mpb.SetVector(posNoiseID, posNoiseData);
            mpb.SetBuffer(propsBufferID, propsBuffer);

            // Uses map-wide bounds, casts and receives shadows, and renders only for the camera
            // cached in Generate.
            Graphics.DrawMeshInstancedIndirect(clumpMesh, 0,
                prepass ? prepassMaterial : material,
                MapInfo.GetBounds(),
                argsBuffer,
                0, mpb,
                ShadowCastingMode.On,
                true, 10, mainCam);
        }

        //compute stuff
        void CSSetup()
        {
            var camMat = mainCam.worldToCameraMatrix;
            var mvp = mainCam.projectionMatrix * camMat;

            GenerateCS.SetBuffer(generateKernel, propsBufferID, propsBuffer);
            GenerateCS.SetBuffer(generateKernel, positionsBufferID, positionsBuffer);
            
            GenerateCS.SetVector(boundsExtentsID, boundsExtents);
            GenerateCS.SetVector(camPosID, mainCam.transform.position);
            GenerateCS.SetMatrix(camMVPID, mvp);
            GenerateCS.SetFloat(genStepID, passStep);
            GenerateCS.SetInt(doFrustrumID, 1);
            GenerateCS.SetInt(countID, totalCount);
        }

        private List<Vector3> GeneratePositions(float step, float radiusFrom, float radiusTo)
        {
            var grid = new RegularGrid(Vector3.zero, radiusTo * 2, step, step);
            return grid.GetNodesFlat();
        }

        /// <summary>
        /// Maps the grass quality index to a radius scale. 0 keeps the full range, 1 and 2 shrink
        /// it, and any other value throws ArgumentException out of Setup.
        /// </summary>
        private float GetQualityMod(int grassQuality)
        {
            return grassQuality switch
            {
                0 => 1,
                1 => 0.8f,
                2 => 0.5f,
                _ => throw new ArgumentException()
            };
        }
    }
}
