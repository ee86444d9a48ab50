/*
 * Each scene update tunes the HBAO ambient occlusion on the main camera from the camera's height
 * above the coarse terrain height beneath it. That height goes through heightRange into a value
 * that picks the AO radius from radiusRange and the intensity from valRange.
 */
using HorizonBasedAmbientOcclusion;
using UnityEngine;

namespace meldefen.Regiments
{
    public class CameraAOController : SceneBehaviour
    {
        private Transform mainCamTr;
        private Camera mainCam;

        private HBAO hbao;

        public FloatRange heightRange = new FloatRange(25f, 250f);
        public FloatRange radiusRange = new FloatRange(1.5f, 5f);
        public FloatRange valRange = new FloatRange(1.5f, 4f);

        protected override void Start()
        {
            base.Start();

            mainCam = CameraMarkerManager.GetCamera(eCameraMarkers.Main);
            mainCamTr = mainCam.transform;

            // The HBAO component is looked up once, on the main camera's object or its children.
            hbao = mainCamTr.gameObject.GetComponentInChildren<HBAO>();
        }

        protected override void SceneUpdate()
        {
            base.SceneUpdate();

            float camHeight = mainCamTr.position.y;

            // Clamped at 0, so a camera below the coarse terrain sample counts as at ground level.
            float heightAboveTerrain = Mathf.Max(0, camHeight - MapHeightQueries.GetCoarseHeightAt(mainCamTr.position));
            float heightT = heightRange.InverseLerp(heightAboveTerrain);

            hbao.SetAoRadius(radiusRange.Lerp(heightT));
            hbao.SetAoIntensity(valRange.Lerp(heightT));
        }
    }
}
