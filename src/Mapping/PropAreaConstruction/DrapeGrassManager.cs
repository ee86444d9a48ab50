/*
 * Drives the camera-following grass passes. Each PassRecord pairs a DrapeGrassPass with a step and
 * a radius band, and the manager sets them all up, releases them, and draws them whenever
 * DrapeController raises PositionUpdated. Setup and teardown follow scene setup and unloading. A
 * change of the grass quality setting rebuilds every pass so that the new quality scale takes
 * effect. Release always runs before Setup, which keeps the Draw handler subscribed only once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments;
using meldefen.Regiments.Cameras;

namespace meldefen.Mapping.PropAreaConstruction
{
    public class DrapeGrassManager : SceneBehaviour
    {
        public int maxDist = 300;
        public List<PassRecord> grassLODs;
        /// <summary>
        /// Last applied grass quality. VideoSettingsChangedHandler compares against it to skip
        /// rebuilds when some other video setting changes.
        /// </summary>
        int currentGrassQualitySettingID;

        private static SceneSingletonAccessor<DrapeGrassManager> accessor = new SceneSingletonAccessor<DrapeGrassManager>();
        public static DrapeGrassManager active
        {
            get { return accessor.instance; }
        }

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            
            Release();
            Setup();

            currentGrassQualitySettingID = SettingsManager.active.videoSettings.GrassQuality;
            SettingsManager.active.VideoSettingsChanged += VideoSettingsChangedHandler;
        }

        protected override void OnSceneUnloading()
        {
            base.OnSceneUnloading();
            
            Release();

            if (NullChecks.isNotNull(SettingsManager.active))
                SettingsManager.active.VideoSettingsChanged -= VideoSettingsChangedHandler;
        }

        private void VideoSettingsChangedHandler()
        {
            var newQuality = SettingsManager.active.videoSettings.GrassQuality;
            if (currentGrassQualitySettingID == newQuality) { return; }

            currentGrassQualitySettingID = newQuality;
            Release();
            Setup();
        }

        private void Reload()
        {
            Release();
            Setup();
        }

        public void Release()
        {
            // Unsubscribing here, before Setup subscribes again, keeps a single Draw handler.
            // Outside play mode, Setup never subscribed.
            if(Application.isPlaying && NullChecks.isNotNull(DrapeController.active))
                DrapeController.active.PositionUpdated -= Draw;
            
            foreach (PassRecord passRecord in grassLODs)
                passRecord.Release();
        }

        public void Setup()
        {
            Shader.SetGlobalFloat("_DrapeExtent", maxDist);

            // In edit mode only the global extent is set. No buffers are built and no Draw handler
            // is attached.
            if (Application.isPlaying)
            {
                DrapeController.active.PositionUpdated += Draw;

                for (int i = 0; i < grassLODs.Count; i++)
                    grassLODs[i].Setup();

                // The controller gets the same maxDist that is published to shaders as
                // _DrapeExtent.
                DrapeController.active.Init(maxDist);
            }
        }

        public void Draw()
        {
            if (isActiveAndEnabled == false)
                return;
            
            // These global overrides skip both generation and drawing for this update.
            if (RENDERINGOVERRIDES.ULTRA_LOW_DEF || RENDERINGOVERRIDES.DISABLE_GRASS)
                return;
            
            //do one setup
            for (int i = 0; i < grassLODs.Count; i++)
            {
                var lod = grassLODs[i];
                if (lod.isActive == false)
                    continue;
                
                if (lod.pass.isSetup == false)
                    continue;
                
                // Every active LOD runs its compute generation before any drawing, so both draw
                // loops below use this update's instance data.
                lod.pass.Generate();
            }
            
            //do setup and prepass draw
            for (int i = 0; i < grassLODs.Count; i++)
            {
                var lod = grassLODs[i];
                if (lod.isActive == false)
                    continue;
                
                if (lod.pass.isSetup == false)
                    continue;

                if (lod.pass.prepassMaterial == null)
                    continue;
                
                // All prepasses are issued before any main draw. LODs without a prepass material
                // only take part in the main draw.
                lod.pass.Draw(true);
            }
            
            //do setup and regular GBuffer draw
            for (int i = 0; i < grassLODs.Count; i++)
            {
                var lod = grassLODs[i];
                if (lod.isActive == false)
                    continue;
                
                if (lod.pass.isSetup == false)
                    continue;
                
                lod.pass.Draw(false);
            }
        }

        [Serializable]
        public class PassRecord
        {
            public bool isActive = true;
            public DrapeGrassPass pass;
            /// <summary>
            /// Grid spacing and radius band handed to DrapeGrassPass.Setup. radiusTo is scaled
            /// there by the quality setting.
            /// </summary>
            public float step = 1;
            public float radiusFrom;
            public float radiusTo = 50;

            public void Setup()
            {
                pass.Setup(step, radiusFrom, radiusTo);
            }

            public void Release()
            {
                pass.Release();
            }
        }
    }
}
