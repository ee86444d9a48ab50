/*
 * Keeps a scene singleton that groups transform-driven instances into one TRADrawBatch per
 * distinct DrawData. Register returns that batch and an id to pass back to Unregister. Each Update
 * first invokes the pre-draw handlers, then refreshes each eligible batch and draws those with
 * instances. When the main camera finishes rendering, records flagged for a motion pass are drawn
 * again through DrawMotionPass. Scene unload releases every batch and runs and clears the
 * record-cleared handlers.
 */
using System;
using System.Collections.Generic;
using Unity.Collections;
using Unity.Profiling;
using UnityEngine;
using UnityEngine.Rendering;

namespace meldefen.Regiments.InstancedDrawers
{
    /*
     * manager that deals with simple drawcalls each having a fixed vertex count and transform.
     */ 
    public class TRADrawManager : GlobalBehaviour
    {
        public static TRADrawManager active => ia.instance;
        private static SceneSingletonAccessor<TRADrawManager> ia = new SceneSingletonAccessor<TRADrawManager>();


        protected InstancedDrawer drawer;
        protected List<TrDrawRecord> drawRecords = new List<TrDrawRecord>();

        /// <summary>
        /// Handlers are stored by slot index, so callers keep the index from RegisterPDU or
        /// RegisterClear to remove them.
        /// </summary>
        public FastAccessArray<Action> PreDrawUpdateHandlers;
        public FastAccessArray<Action> RecordsClearedHandlers;

        protected int mainCamID;
        protected bool isInit;

        protected static readonly ProfilerMarker preDrawMarker = new ProfilerMarker("TrDrawManager.PreDrawUpdate");
        protected static readonly ProfilerMarker drawMarker = new ProfilerMarker("TrDrawManager.Draw");
        protected static readonly ProfilerMarker motionPassMarker = new ProfilerMarker("TrDrawManager.MotionPass");
        protected virtual int defaultBatchSize => 512;


        protected override void Awake()
        {
            base.Awake();
            LazyInit();
        }

        /// <summary>
        /// Being public, it can run before this component's Awake. isInit turns repeat calls into
        /// no-ops.
        /// </summary>
        public void LazyInit()
        {
            if ( isInit ) return;

            drawer = new InstancedDrawer(eCameraMarkers.Main);
            // Each handler array is created with a capacity of 100000.
            PreDrawUpdateHandlers = new FastAccessArray<Action>(100000);
            RecordsClearedHandlers = new FastAccessArray<Action>(100000);
            isInit = true;
        }

        public void RegisterPDU(Action action, out int index)
        {
            PreDrawUpdateHandlers.Add(action, out index);
        }
        public void UnregisterPDU(int index)
        {
            PreDrawUpdateHandlers.Remove(index);
        }

        public void RegisterClear(Action action, out int index)
        {
            RecordsClearedHandlers.Add(action, out index);
        }
        public void UnregisterClear(int index)
        {
            RecordsClearedHandlers.Remove(index);
        }

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            // The instance ID is cached so PostRenderHandler can match the main camera with an
            // integer comparison.
            mainCamID = CameraMarkerManager.GetCamera(eCameraMarkers.Main).GetInstanceID();
            

            Camera.onPostRender += PostRenderHandler;
        }


        

        protected override void OnSceneUnloading()
        {
            base.OnSceneUnloading();
            Camera.onPostRender -= PostRenderHandler;
            ReleaseRecords();

            // Clear handlers run once and are then dropped, so they must re-register in the next
            // scene. Pre-draw handlers are kept.
            RecordsClearedHandlers.Invoke();
            RecordsClearedHandlers.Clear();

        }

        protected override void OnDestroy()
        {
            if ( drawer != null )
                drawer.Dispose();

            ReleaseRecords();
        }

        protected void ReleaseRecords()
        {
            if ( ! IEnumerableExtensions.IsNullOrEmpty(drawRecords) )
            {
                drawRecords.ForEach(dr =>
                {
                    dr.batch.Release();
                });

                drawRecords.Clear();
            }
        }

        protected virtual void Update()
        {
            // Runs before the batches refresh, so changes the handlers make are picked up in this
            // frame's UpdateBuffers.
            PreDrawUpdateHandlers.Invoke();

            for ( int ii = 0; ii < drawRecords.Count; ii++ )
            {
                var data = drawRecords[ii].data;
                var batch = drawRecords[ii].batch;

                // `&&` binds tighter than `||`. A record draws when it targets a camera outside
                // the scene-camera list, or whenever isSetUp is true.
                if ( data.useSpecificCamMarker && !IsSceneCam(data.camMarker) || isSetUp )
                {
                    batch.UpdateBuffers();
                    // drawCount is read after UpdateBuffers, and a zero count skips the draw call.
                    if ( batch.drawCount > 0 )
                    {
                        drawer.Draw(data, batch.drawCount, batch.mpb);
                    }
                }
            }
        }

        protected virtual void PostRenderHandler(Camera camera)
        {
            if ( camera.GetInstanceID() != mainCamID ) return;

            for ( int ii = 0; ii < drawRecords.Count; ii++ )
            {
                var data = drawRecords[ii].data;

                // The motion pass reuses the drawCount set in Update and does not refresh the
                // buffers again.
                if ( data.doMotionPass )
                {
                    if ( data.useSpecificCamMarker && !IsSceneCam(data.camMarker) || isSetUp )
                    {
                        var batch = drawRecords[ii].batch;

                        if ( batch.drawCount > 0 )
                        {
                            drawer.DrawMotionPass(data, batch.drawCount, batch.mpb);
                        }
                    }
                }
            }
        }




        public void Register(DrawData data, Transform transform, Func<IMPIArray> createMPIA, out TRADrawBatch batch, out int batchID)
        {
            if ( data.mesh == null ) throw new UnityException($"DrawMeshInstanced Exception: Mesh can not be null");
            if ( data.material == null ) throw new UnityException($"DrawMeshInstanced Exception: Material can not be null");

            // The batch is looked up or created before the transform is added to it.
            batch = GetBatch(data, createMPIA);
            batch.Register(transform, out batchID);
        }

        public void Unregister(TRADrawBatch batch, int batchID)
        {
            batch.Unregister(batchID);
        }


        private TRADrawBatch GetBatch( DrawData data, Func<IMPIArray> createMPIA = null )
        {
            for ( int ii = 0; ii < drawRecords.Count; ii++ )
            {
                var record = drawRecords[ii];
                if ( record.data != data ) continue;
                else return record.batch;
            }

            // createMPIA is invoked only when a new batch is created. A null factory gives a batch
            // without per-instance data.
            var batch = new TRADrawBatch(data.doMotionPass, defaultBatchSize, createMPIA?.Invoke());
            drawRecords.Add(new TrDrawRecord(data, batch));

            return batch;
        }

        private bool IsSceneCam(eCameraMarkers marker)
        {
            // Five markers count as scene cameras. Any other marker makes a camera-specific record
            // draw regardless of isSetUp.
            if ( marker == eCameraMarkers.Drape ) return true;
            if ( marker == eCameraMarkers.Main ) return true;
            if ( marker == eCameraMarkers.Minimap ) return true;
            if ( marker == eCameraMarkers.ScreenSpaceService ) return true;
            if ( marker == eCameraMarkers.WorldspaceUI ) return true;

            return false;
        }

    }

    /// <summary>
    /// Pairs a DrawData key with the TRADrawBatch that TRADrawManager keeps for it.
    /// </summary>
    public class TrDrawRecord
    {
        public DrawData data;
        public TRADrawBatch batch;

        public TrDrawRecord(DrawData data, TRADrawBatch batch)
        {
            this.data = data;
            this.batch = batch;
        }
    }
}
