using System;
using System.Collections.Generic;
using meldefen.Regiments.SceneManagement;
using Unity.Collections;
using UnityEngine;

namespace meldefen.Regiments.InstancedDrawers
{
    public class DrawManager : GlobalBehaviour
    {
        private static SceneSingletonAccessor<meldefen.Regiments.InstancedDrawers.DrawManager> instanceAccessor =
            new SceneSingletonAccessor<meldefen.Regiments.InstancedDrawers.DrawManager>(false);
        public static meldefen.Regiments.InstancedDrawers.DrawManager active
        {
            get { return instanceAccessor.instance; }
        }
        protected virtual int defaultBatchSize
        {
            get { return 512; }
        }
        public FastAccessArray<System.Action> PreDrawUpdateHandlers;
        public FastAccessArray<System.Action> RecordsClearedHandlers;
        protected InstancedDrawer drawer;
        protected int mainCamID;
        protected bool isInit;
        protected bool isCollecting;
        protected static readonly Unity.Profiling.ProfilerMarker startWriteMarker =
            new Unity.Profiling.ProfilerMarker("DrawManager.StartWrites");
        protected static readonly Unity.Profiling.ProfilerMarker preDrawMarker =
            new Unity.Profiling.ProfilerMarker("DrawManager.PreDrawUpdate");
        protected static readonly Unity.Profiling.ProfilerMarker endWriteMarker =
            new Unity.Profiling.ProfilerMarker("DrawManager.EndWrites");
        protected static readonly Unity.Profiling.ProfilerMarker drawMarker =
            new Unity.Profiling.ProfilerMarker("DrawManager.Draw");
        protected static readonly Unity.Profiling.ProfilerMarker motionPassMarker =
            new Unity.Profiling.ProfilerMarker("DrawManager.MotionPass");

        protected override void Awake()
        {
            base.Awake();
            LazyInit();
        }

        public void LazyInit()
        {
            if (isInit)
            {
                return;
            }
            drawer = new InstancedDrawer(eCameraMarkers.Main);
            PreDrawUpdateHandlers = new FastAccessArray<System.Action>(25000);
            RecordsClearedHandlers = new FastAccessArray<System.Action>(25000);
            isInit = true;
        }

        public void RegisterPDU(System.Action action, out int index)
        {
            PreDrawUpdateHandlers.Add(action, out index);
        }

        public void UnregisterPDU(int index)
        {
            PreDrawUpdateHandlers.Remove(index);
        }

        public void RegisterClear(System.Action action, out int index)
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
            mainCamID = CameraMarkerManager.GetCamera(eCameraMarkers.Main, false).GetInstanceID();
            Camera.onPreCull += PreCullHandler;
            Camera.onPostRender += PostRenderHandler;
        }

        protected override void OnSceneUnloading()
        {
            base.OnSceneUnloading();
            Camera.onPreCull -= PreCullHandler;
            Camera.onPostRender -= PostRenderHandler;
            ReleaseRecords();
            RecordsClearedHandlers.Invoke();
            RecordsClearedHandlers.Clear();
        }

        protected override void OnDestroy()
        {
            if (drawer != null)
            {
                drawer.Dispose();
            }
            ReleaseRecords();
        }

        protected void ReleaseRecords()
        {
            if (!drawRecords.IsNullOrEmpty())
            {
                drawRecords.ForEach(
                    delegate(DrawRecord dr)
                    {
                        dr.batch.Release();
                        return;
                    }
                );
                drawRecords.Clear();
            }
        }

        protected virtual void Update()
        {
            if (MapLoadingController.active.isInScene)
            {
                if (
                    MapLoadingController.active.isUnloading
                    || !MapLoadingController.active.isSetupComplete
                )
                {
                    return;
                }
            }
            Collect();
            Draw();
        }

        protected List<DrawRecord> drawRecords = new List<DrawRecord>();

        protected void PreCullHandler(Camera camera)
        {
            if (
                MapLoadingController.active.isUnloading
                || !MapLoadingController.active.isSetupComplete
            )
            {
                return;
            }
        }

        protected void PostRenderHandler(Camera camera)
        {
            if (camera.GetInstanceID() != mainCamID)
            {
                return;
            }
            MotionDraw();
        }

        protected void Collect()
        {
            isCollecting = true;
            for (int i = 0; i < drawRecords.Count; i++)
            {
                drawRecords[i].batch.StartCycle();
            }
            PreDrawUpdateHandlers.Invoke();
            isCollecting = false;
            for (int j = 0; j < drawRecords.Count; j++)
            {
                drawRecords[j].batch.EndCycle();
            }
        }

        protected void Draw()
        {
            for (int i = 0; i < drawRecords.Count; i++)
            {
                DrawData data = drawRecords[i].data;
                DrawBatch batch = drawRecords[i].batch;
                if ((data.useSpecificCamMarker && !IsSceneCam(data.camMarker)) || isSetUp)
                {
                    if (batch.drawCount > 0)
                    {
                        drawer.Draw(data, batch);
                    }
                }
            }
        }

        protected void MotionDraw()
        {
            if (!SettingsManager.active.videoSettings.hasTAA)
            {
                return;
            }
            for (int i = 0; i < drawRecords.Count; i++)
            {
                DrawData data = drawRecords[i].data;
                if (
                    data.doMotionPass
                    && ((data.useSpecificCamMarker && !IsSceneCam(data.camMarker)) || isSetUp)
                )
                {
                    DrawBatch batch = drawRecords[i].batch;
                    if (batch.drawCount > 0)
                    {
                        drawer.DrawMotionPass(data, batch);
                    }
                }
            }
        }

        public DrawBatch Register(
            DrawData data,
            Func<IMPIArray> createMPIA = null,
            int bufferLength = 0
        )
        {
            if (data.mesh == null)
            {
                throw new UnityException("DrawMeshInstanced Exception: Mesh can not be null");
            }
            if (data.material == null)
            {
                throw new UnityException("DrawMeshInstanced Exception: Material can not be null");
            }
            for (int i = 0; i < drawRecords.Count; i++)
            {
                if (!(drawRecords[i].data != data))
                {
                    if (bufferLength > 0)
                    {
                        drawRecords[i].batch.EnsureSize(bufferLength);
                    }
                    return drawRecords[i].batch;
                }
            }
            DrawBatch drawBatch;
            if (data.doMotionPass)
            {
                drawBatch = new MVDrawBatch(
                    defaultBatchSize,
                    (createMPIA != null) ? createMPIA() : null
                );
                drawRecords.Add(new DrawRecord(data, drawBatch));
            }
            else
            {
                drawBatch = new DrawBatch(
                    defaultBatchSize,
                    (createMPIA != null) ? createMPIA() : null
                );
                drawRecords.Add(new DrawRecord(data, drawBatch));
            }
            if (bufferLength > 0)
            {
                drawBatch.EnsureSize(bufferLength);
            }
            if (isCollecting)
            {
                drawBatch.StartCycle();
            }
            return drawBatch;
        }

        private bool IsSceneCam(eCameraMarkers marker)
        {
            if (marker == eCameraMarkers.Drape)
            {
                return true;
            }
            if (marker == eCameraMarkers.Main)
            {
                return true;
            }
            if (marker == eCameraMarkers.Minimap)
            {
                return true;
            }
            if (marker == eCameraMarkers.ScreenSpaceService)
            {
                return true;
            }
            if (marker == eCameraMarkers.WorldspaceUI)
            {
                return true;
            }
            return false;
        }
    }
}
