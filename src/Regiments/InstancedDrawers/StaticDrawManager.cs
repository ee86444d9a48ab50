/*
 * Holds a scene-wide singleton with one StaticDrawBatch per distinct DrawData. Register merges new
 * matrices into a matching batch, or creates a batch with a culler from the given factory. Each
 * LateUpdate dispatches every batch's culling and then issues every indirect draw. The main
 * camera's pre-cull pushes camera values into the shared culling shader, but only after
 * DelayedInit has set isPrepared one frame after setup. Batches are released on scene unload and
 * on destroy.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections;
using System.Collections.Generic;
using Unity.Burst;
using Unity.Jobs;
using Unity.Mathematics;
using Unity.Collections;
using Unity.Profiling;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;


namespace meldefen.Regiments.InstancedDrawers
{
    public class StaticDrawManager : GlobalBehaviour
    {
        public static StaticDrawManager active => ia.instance;
        private static SceneSingletonAccessor<StaticDrawManager> ia = new SceneSingletonAccessor<StaticDrawManager>();
        public event Action RecordsCleared;

        protected IndirectDrawer drawer;
        protected List<StaticDrawRecord> drawRecords = new List<StaticDrawRecord>();

        private CommandBuffer cullCmdBuf;
        private CommandBuffer basePassCmdBuf;
        private CommandBuffer shadowPassCmdBuf;

        bool isPrepared;


        protected static readonly ProfilerMarker cullMarker = new ProfilerMarker($"{nameof(StaticDrawManager)}.Cull");
        protected static readonly ProfilerMarker drawMarker = new ProfilerMarker($"{nameof(StaticDrawManager)}.Draw");


        protected virtual int defaultBatchSize => 512;

        Camera mainCam;


        protected override void Awake()
        {
            base.Awake();
            drawer = new IndirectDrawer(eCameraMarkers.Main);

        }

        protected override void OnSceneUnloading()
        {
            base.OnSceneUnloading();
            // After releasing, the list is emptied and RecordsCleared fires, so handlers see no
            // records.
            drawRecords.ForEach(dr =>
            {
                dr.batch.Release();
            });
            drawRecords.Clear();
            RecordsCleared?.Invoke();
        }

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            mainCam = CameraMarkerManager.GetCamera(eCameraMarkers.Main);
            StartCoroutine(DelayedInit());
            Camera.onPreCull += CameraPreCullHandler;

        }

        protected override void OnDestroy()
        {
            // Batches are released but the list is not cleared, and the pre-cull subscription is
            // removed.
            if ( !IEnumerableExtensions.IsNullOrEmpty(drawRecords))
            {
                drawRecords.ForEach(dr =>
                {
                    dr.batch.Release();
                });
            }

            if ( cullCmdBuf != null ) cullCmdBuf.Dispose();
            if ( basePassCmdBuf != null ) basePassCmdBuf.Dispose();
            if ( shadowPassCmdBuf != null ) shadowPassCmdBuf.Dispose();
            Camera.onPreCull -= CameraPreCullHandler;
        }

        private void CameraPreCullHandler(Camera camera)
        {
            if ( !isPrepared ) return;
            // Only the main camera cached at setup updates the shared culling values.
            if ( camera != mainCam ) return;

            // Pre-cull runs during rendering, after LateUpdate. The culls in LateUpdate therefore
            // use the camera values from the previous frame's render.
            GPUCuller.PrepareForCull();
        }


        private void LateUpdate()
        {
            if ( RENDERINGOVERRIDES.ULTRA_LOW_DEF ) return;

            // All culls are dispatched before any draw, so each args buffer already holds its
            // visible count.
            for ( int ii = 0; ii < drawRecords.Count; ii++ )
            {
                var batch = drawRecords[ii].batch;
                var culler = batch.culler;
                culler.Cull();
            }


            for ( int ii = 0; ii < drawRecords.Count; ii++ )
            {
                var data = drawRecords[ii].data;
                var batch = drawRecords[ii].batch;

                drawer.Draw(data, batch);
            }
        }



        public virtual StaticDrawBatch Register(DrawData data, IList<Matrix4x4> TRSes, Func<GPUCuller> createCuller)
        {
            if ( data.mesh == null ) throw new UnityException($"DrawMeshInstanced Exception: Mesh can not be null");
            if ( data.material == null ) throw new UnityException($"DrawMeshInstanced Exception: Material can not be null");

            for ( int ii = 0; ii < drawRecords.Count; ii++ )
            {
                var record = drawRecords[ii];
                // `!=` uses DrawData's value equality, so a separately built but equal DrawData
                // finds the existing batch. In that case the culler factory is never called.
                if ( record.data != data ) continue;
                else
                {
                    record.batch.Add(TRSes);
                    return record.batch;
                }
            }

            var batch = new StaticDrawBatch(TRSes, createCuller());
            drawRecords.Add(new StaticDrawRecord(data, batch));

            return batch;
        }

        private IEnumerator DelayedInit()
        {
            // Waits one frame after scene setup before allowing PrepareForCull.
            yield return null;

            if ( !isPrepared )
            {
                PrepareBuffers();
                isPrepared = true;
            }
        }

        private void PrepareBuffers()
        {

        }
    }
}
