using System;
using UnityEngine;
using UnityEngine.Rendering;

namespace meldefen.Regiments.InstancedDrawers
{
    public class LightDrawManager : GlobalBehaviour
    {
        private static SceneSingletonAccessor<meldefen.Regiments.InstancedDrawers.LightDrawManager> instanceAccessor =
            new SceneSingletonAccessor<meldefen.Regiments.InstancedDrawers.LightDrawManager>(false);
        public static meldefen.Regiments.InstancedDrawers.LightDrawManager active
        {
            get { return instanceAccessor.instance; }
        }
        protected virtual int defaultBatchSize
        {
            get { return 256; }
        }
        public EventList<System.Action> PreDrawUpdateRequested;
        public Mesh lightMesh;
        public Material lightMaterial;
        protected readonly int colorID = Shader.PropertyToID("_Color");
        protected CommandBuffer commands;
        protected MaterialPropertyBlock mpb;
        protected Camera cam;
        protected Matrix4x4[] TRSes;
        protected Vector4[] colors;
        protected int drawCount;

        protected override void Awake()
        {
            base.Awake();
            PreDrawUpdateRequested = new EventList<System.Action>();
        }

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            cam = CameraMarkerManager.GetCamera(eCameraMarkers.Main, false);
            commands = new CommandBuffer();
            commands.name = "Instanced Lights";
            cam.AddCommandBuffer(CameraEvent.AfterLighting, commands);
            Camera.onPreRender += OnPreRenderHandler;
            mpb = new MaterialPropertyBlock();
            TRSes = new Matrix4x4[defaultBatchSize];
            colors = new Vector4[defaultBatchSize];
        }

        protected override void OnSceneUnloading()
        {
            base.OnSceneUnloading();
            PreDrawUpdateRequested.Clear();
            Camera.onPreRender -= OnPreRenderHandler;
            cam.RemoveCommandBuffer(CameraEvent.AfterLighting, commands);
        }

        public void AddLightData(Matrix4x4 trs, Vector4 colorData)
        {
            if (drawCount >= TRSes.Length)
            {
                int size = TRSes.Length * 2;
                TRSes = TRSes.GetExpanded(size);
                colors = colors.GetExpanded(size);
                mpb = new MaterialPropertyBlock();
                mpb.SetVectorArray(colorID, colors);
            }
            TRSes[drawCount] = trs;
            colors[drawCount] = colorData;
            drawCount++;
        }

        private void OnPreRenderHandler(Camera cam)
        {
            if (!GameQueries.isSceneSetupDone)
            {
                return;
            }
            if (cam != this.cam)
            {
                return;
            }
            if (RENDERINGOVERRIDES.ULTRA_LOW_DEF)
            {
                return;
            }
            drawCount = 0;
            PreDrawUpdateRequested?.Invoke();
            commands.Clear();
            mpb.SetVectorArray(colorID, colors);
            commands.DrawMeshInstanced(lightMesh, 0, lightMaterial, 0, TRSes, drawCount, mpb);
            commands.DrawMeshInstanced(lightMesh, 0, lightMaterial, 1, TRSes, drawCount, mpb);
            commands.DrawMeshInstanced(lightMesh, 0, lightMaterial, 2, TRSes, drawCount, mpb);
        }
    }
}
