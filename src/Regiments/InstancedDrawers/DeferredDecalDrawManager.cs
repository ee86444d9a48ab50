/*
 * Renders instanced decals into the main camera's deferred G-buffers just before lighting. A
 * drawer registers a DrawData once through Register and gets back a shared DrawBatch, and adds a
 * pre-draw handler through RegisterPDU. On each pre-render of the main camera, Collect opens a
 * cycle on every batch, runs all handlers so they can fill the batches, and then closes the
 * cycles. IssueDraw then re-records the command buffer so it copies the G-buffers and draws each
 * non-empty batch into them. Batches are released when the scene unloads or the object is
 * destroyed.
 */
using System;
using System.Collections.Generic;
using Unity.Profiling;
using UnityEngine;
using UnityEngine.Rendering;



namespace meldefen.Regiments.InstancedDrawers
{
    public class DeferredDecalDrawManager : GlobalBehaviour
    {
        /// <summary>
        /// The G-buffer copies made in IssueDraw reach shaders only under these three property
        /// names.
        /// </summary>
        private static readonly int normalsID = Shader.PropertyToID("_NormalsCopy");
        private static readonly int diffuseID = Shader.PropertyToID("_DiffuseCopy");
        private static readonly int smoothnessID = Shader.PropertyToID("_SpecCopy");

        private Camera mainCam;
        private CommandBuffer cmdBuffer;

        /// <summary>
        /// G-buffers 0 to 2 are bound together as multiple render targets, so each decal draw
        /// writes all three in one pass. The array is filled in OnSceneSetUp.
        /// </summary>
        private RenderTargetIdentifier[] renderTargets = new RenderTargetIdentifier[3];

        private static SceneSingletonAccessor<DeferredDecalDrawManager> ia = new SceneSingletonAccessor<DeferredDecalDrawManager>();

        public static DeferredDecalDrawManager active => ia.instance;
        /// <summary>
        /// Handlers run once per main-camera frame inside Collect. RegisterPDU hands out their
        /// slots, and the same index frees them.
        /// </summary>
        protected FastAccessArray<Action> PreDrawUpdateHandlers;
        protected List<DrawRecord> drawRecords = new List<DrawRecord>(128);
        protected int mainCamID;
        /// <summary>
        /// This is true only while handlers run, so a batch registered from inside a handler can be
        /// started mid-cycle.
        /// </summary>
        protected bool isCollecting;

        protected static readonly ProfilerMarker startWriteMarker = new ProfilerMarker("DeferredDecalManager.StartWrites");
        protected static readonly ProfilerMarker preDrawMarker = new ProfilerMarker("DeferredDecalManager.PreDrawUpdate");
        protected static readonly ProfilerMarker endWriteMarker = new ProfilerMarker("DeferredDecalManager.EndWrites");

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            PreDrawUpdateHandlers = new FastAccessArray<Action>(25000);
            mainCam = CameraMarkerManager.GetCamera(eCameraMarkers.Main);

            this.cmdBuffer = new CommandBuffer();
            this.cmdBuffer.name = "Deferred decals";
            // The buffer is attached once. IssueDraw clears and re-records it every frame, so the
            // decal draws run before deferred lighting reads the G-buffers.
            mainCam.AddCommandBuffer(CameraEvent.BeforeLighting, cmdBuffer);
            Camera.onPreRender += OnPreRenderHandler;

            renderTargets[0] = BuiltinRenderTextureType.GBuffer0;
            renderTargets[1] = BuiltinRenderTextureType.GBuffer1;
            renderTargets[2] = BuiltinRenderTextureType.GBuffer2;
        }


        protected override void OnSceneUnloading()
        {
            base.OnSceneUnloading();
            Camera.onPreRender -= OnPreRenderHandler;
            this.ReleaseRecords();
        }

        protected override void OnDestroy()
        {
            Camera.onPreRender -= OnPreRenderHandler;
            // ReleaseRecords clears the list, so reaching it again after OnSceneUnloading releases
            // nothing a second time.
            this.ReleaseRecords();                
        }

        protected void ReleaseRecords()
        {
            if (drawRecords.IsNullOrEmpty() == false)
            {
                drawRecords.ForEach(dr=>dr.batch.Release());
                drawRecords.Clear();
            }
        }

        /// <summary>
        /// Keep the returned index: UnregisterPDU needs it to remove this handler.
        /// </summary>
        public void RegisterPDU(Action action, out int index)
        {
            PreDrawUpdateHandlers.Add(action, out index);
        }

        public void UnregisterPDU(int index)
        {
            PreDrawUpdateHandlers.Remove(index);
        }

        private void OnPreRenderHandler(Camera cam)
        {
            // If any guard fails, both collection and recording are skipped for this camera
            // render.
            if (!GameQueries.isSceneSetupDone)
            {
                return;
            }

            if (cam != mainCam)
            {
                return;
            }

            if (RENDERINGOVERRIDES.ULTRA_LOW_DEF)
            {
                return;
            }

            if (gameObject.activeInHierarchy == false)
            {
                return;
            }

            Collect();
            IssueDraw();

        }

        /// <summary>
        /// The order matters. Batches are started before any handler writes into them, and they are
        /// ended only after every handler has run.
        /// </summary>
        protected void Collect()
        {
            isCollecting = true;
            for (int i = 0; i < drawRecords.Count; i++)
            {
                drawRecords[i].batch.StartCycle();
            }

            PreDrawUpdateHandlers.Invoke();

            isCollecting = false;
            for (int i = 0; i < drawRecords.Count; i++)
            {
                drawRecords[i].batch.EndCycle();
            }
        }

        private void IssueDraw()
        {
            cmdBuffer.Clear();

            // A width and height of -1 size each copy to the camera's pixel dimensions.
            cmdBuffer.GetTemporaryRT(diffuseID, -1, -1);
            cmdBuffer.GetTemporaryRT(smoothnessID, -1, -1);
            cmdBuffer.GetTemporaryRT(normalsID, -1, -1);

            // Initialize RenderTexture, copy of source RenderTexture
            cmdBuffer.Blit(BuiltinRenderTextureType.GBuffer0, diffuseID);
            cmdBuffer.Blit(BuiltinRenderTextureType.GBuffer1, smoothnessID);
            cmdBuffer.Blit(BuiltinRenderTextureType.GBuffer2, normalsID);

            // The camera target's depth stays bound alongside the three colour targets.
            cmdBuffer.SetRenderTarget(renderTargets, BuiltinRenderTextureType.CameraTarget);

            for (int i = 0; i < drawRecords.Count; i++)
            {
                DrawData drawData = drawRecords[i].data;
                DrawBatch batch = drawRecords[i].batch;

                if (batch.drawCount > 0)
                {
                    // Shader pass -1 draws every pass of the material. The instance count is
                    // whatever the handlers wrote this frame.
                    cmdBuffer.DrawMeshInstancedProcedural(drawData.mesh, drawData.subMeshID, drawData.material, -1, batch.drawCount, batch.mpb);
                }
            }

            cmdBuffer.ReleaseTemporaryRT(normalsID);
            cmdBuffer.ReleaseTemporaryRT(diffuseID);
            cmdBuffer.ReleaseTemporaryRT(smoothnessID);
        }

        /// <summary>
        /// If a DrawData equal by == is already registered, its batch is returned and grown to
        /// bufferLength when that is positive. Otherwise a new batch is made with capacity 512 and
        /// the optional instance-array factory. Throws if the mesh or material is null.
        /// </summary>
        public DrawBatch Register(DrawData data, Func<IMPIArray> createMPIA = null, int bufferLength = 0)
        {
            if (data.mesh == null)
            {
                throw new UnityException("DrawMeshInstanced Exception: Mesh can not be null");
            }

            if (data.material == null)
            {
                throw new UnityException("DrawMeshInstanced Exception: Material can not be null");
            }

            for (int idx = 0; idx < drawRecords.Count; idx++)
            {
                if (drawRecords[idx].data == data)
                {
                    if (bufferLength > 0)
                    {
                        drawRecords[idx].batch.EnsureSize(bufferLength);
                    }
                    return drawRecords[idx].batch;
                }
            }

            DrawBatch resultBatch = new DrawBatch(512, createMPIA == null ? null : createMPIA());
            if (bufferLength > 0)
            {
                resultBatch.EnsureSize(bufferLength);
            }
            drawRecords.Add(new DrawRecord( data, resultBatch));
            // For a batch registered during Collect, the cycle is started now so it lines up with
            // the cycle Collect will end.
            if (isCollecting)
            {
                resultBatch.StartCycle();
            }
            return resultBatch;
        }
    }
}
