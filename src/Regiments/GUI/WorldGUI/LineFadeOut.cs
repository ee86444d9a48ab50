/*
 * Fades a line by three factors and takes the smallest: the camera's distance, the camera's height
 * above the terrain, and a target alpha set by Show and Hide. Each frame the result replaces the
 * alpha of the line's start and end colours. It is capped at the alpha the start colour had in
 * Start.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class LineFadeOut : DistanceFadeOutBase
    {
        public FloatRange heightRange = new FloatRange(25, 250);
        private LineRenderer line;
        private float forceAlpha;
        private float forceTargetAlpha = 1f;
        public bool forceAlphaIsInstant;

        public void Show(float alpha = 1f)
        {
            forceTargetAlpha = alpha;
        }

        public void Hide()
        {
            forceTargetAlpha = 0;
        }

        protected override void Start()
        {
            base.Start();
            line = GetComponentInChildren<LineRenderer>();
            // maxAlpha is read once, so later changes to the line's colour do not raise the cap.
            maxAlpha = line.startColor.a;
        }
        protected override void Update()
        {
            // When not instant, the value moves toward the target by 5 times the frame time of the
            // remaining gap each frame, so Hide fades the line out rather than cutting it off.
            forceAlpha = forceAlphaIsInstant ? forceTargetAlpha : Mathf.Lerp(forceAlpha, forceTargetAlpha, Time.unscaledDeltaTime * 5f);

            base.Update();

            line.startColor = line.startColor._SwitchAlpha(alpha);
            line.endColor = line.endColor._SwitchAlpha(alpha);
        }

        protected override float GetAlpha()
        {
            // Min picks the most restrictive factor, so a nearby camera with a forced target of 0
            // still gives t of 0.
            var t = Mathf.Min(new float[] { GetDistanceT(), GetHeightT(), forceAlpha });

            return alphaRange.Lerp(t) * extraMult;
        }

        protected virtual float GetHeightT()
        {
            var height = cameraTransform.position.y - MapHeightQueries.GetCoarseHeightAt(cameraTransform.position);

            return heightRange.InverseLerp(height);

        }
    }
}
