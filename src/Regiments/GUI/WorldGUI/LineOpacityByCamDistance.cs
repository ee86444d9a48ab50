/*
 * Fades a zone's line renderer with distance from the main camera and with an extra Show/Hide
 * factor. Each frame, the distance is mapped through distRange into opacityRange. The lower of
 * that opacity and the eased Show/Hide alpha is written to both line ends, and the RGB channels
 * are kept.
 */
using System.Linq;
using UnityEngine;
using meldefen.Regiments.Zones;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class LineOpacityByCamDistance : ZoneUIModule
    {
        LineRenderer lineRenderer;

        public FloatRange opacityRange;
        public FloatRange distRange;

        float forceTargetAlpha = 1f;
        /// <summary>
        /// Starts at 0, so a newly started line fades in toward the default target of 1.
        /// </summary>
        float forceAlpha;

        public void Show()
        {
            forceTargetAlpha = 1f;
        }

        public void Hide()
        {
            forceTargetAlpha = 0f;
        }

        protected override void Start()
        {
            // Overrides Start without calling the base, and sets the cached transforms used by
            // Update.
            cameraTransform = CameraMarkerManager.GetCamera(eCameraMarkers.Main).transform;
            thisTransform = transform;
            lineRenderer = GetComponent<LineRenderer>();
        }

        void Update()
        {
            // Eases by a fraction of the remaining gap each frame, in unscaled time, so it keeps
            // moving while the game is paused. At 60 fps the step is about 0.05, so roughly 5% of
            // the gap closes per frame.
            forceAlpha = Mathf.Lerp(forceAlpha, forceTargetAlpha, Time.unscaledDeltaTime * 3f);

            float camDist = Vector3.Distance(thisTransform.position, cameraTransform.position);
            // The camera distance becomes a 0–1 position within distRange, which then selects an
            // opacity within opacityRange.
            float distLerp = distRange.InverseLerp(camDist);
            float opacityCalc = opacityRange.Lerp(distLerp);

            // Hide wins over distance: the line is never more opaque than the eased Show/Hide
            // value.
            opacityCalc = Mathf.Min(forceAlpha, opacityCalc);

            Color color =  new Color(lineRenderer.startColor.r, lineRenderer.startColor.g, lineRenderer.startColor.b, opacityCalc);

            lineRenderer.startColor = color;
            lineRenderer.endColor = color;
        }
    }
}
