/*
 * On each scene update, sets the global shadow distance and cascade count from the main camera's
 * height above the coarse map height. The height is mapped through distRange into a fraction. That
 * fraction picks a distance inside a range chosen by the shadow quality setting. Cinematic camera
 * mode instead fixes the distance at 3000.
 */
using UnityEngine;
using meldefen.Regiments.Cameras;
using meldefen.Regiments;

namespace meldefen
{
    /// <summary>
    /// Increasex shadow distance as the camera height increases
    /// </summary>
    public class VariableShadowDistance : SceneBehaviour
    {
        //Increase shadow distance(and allow larger cascaeds) once the camera is further away
        //Will increase performance!
        public FloatRange distRange = new FloatRange(10, 175);
        public FloatRange lowShadowRange = new FloatRange(60, 600);
        public FloatRange medShadowRange = new FloatRange(60, 1000);
        public FloatRange highShadowRange = new FloatRange(60, 2500);
        public float fullCascadesHeight = 100;
        public float halfCascaedsHeight = 300;

        protected Transform cameraTransform;

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            // Requires a Main camera marker at scene setup, since GetCamera throws otherwise.
            cameraTransform = CameraMarkerManager.GetCamera(eCameraMarkers.Main).transform;
        }

        protected override void SceneUpdate()
        {
            // Clamped at zero, so a camera below the coarse map height counts as ground level.
            float camHeight = Mathf.Max(0, cameraTransform.position.y - MapHeightQueries.GetCoarseHeightAt(cameraTransform.position));
            int shadowQuality = SettingsManager.active.videoSettings.ShadowQuality;

            float camQuotient = distRange.InverseLerp(camHeight);
            QualitySettings.shadowDistance = (CameraControlManager.active.currentMode == eCamControlMode.Cine)?3000 :
                GetRange(shadowQuality).Lerp(camQuotient);

            // Example with the defaults: a height of 150 is above 100 but within 300, which gives
            // two cascades.
            if (camHeight <= fullCascadesHeight) { QualitySettings.shadowCascades = 4; }
            else if (camHeight <= halfCascaedsHeight) {QualitySettings.shadowCascades = 2; }
                                                else {QualitySettings.shadowCascades = 1; }
        }

        FloatRange GetRange(int quality)
        {
            // The rendering override forces the longest range; otherwise quality 0 gives the
            // longest, 1 the middle and 2 the shortest, and any other value falls back to the
            // longest.
            if (RENDERINGOVERRIDES.active.MegaQualityNGSSShadows)
                return highShadowRange;

            switch (quality)
            {
                case 0: return highShadowRange;
                case 1: return medShadowRange;
                case 2: return lowShadowRange;
            }

            return highShadowRange;
        }
    }
}
