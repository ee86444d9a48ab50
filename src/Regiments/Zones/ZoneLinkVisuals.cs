/*
 * Draws a line between two gameplay zones, both in the world and on the minimap, colored from one
 * zone's allegiance color to the other's. Init must run first: it stores the zones, lays five
 * points along the terrain-aligned segment between them, builds both gradients and finds the main
 * camera. Each scene update then hides both lines while either zone is inactive and refreshes the
 * colors. It also sets the world line's opacity from the camera's distance and height, while the
 * minimap line stays fully opaque.
 */
using UnityEngine;

namespace meldefen.Regiments.Zones
{
    public class ZoneLinkVisuals : SceneBehaviour
    {
        /// <summary>
        /// Range of output opacity; GetAlpha maps the smaller of the distance and height factors
        /// through it.
        /// </summary>
        public FloatRange alphaRange = new FloatRange(0f, 1f);
        /// <summary>
        /// GetDistanceT maps the camera's distance through this range.
        /// </summary>
        public FloatRange distRange = new FloatRange(0f, 500f);
        /// <summary>
        /// GetHeightT maps the camera's height above the terrain through this range; with the
        /// defaults, 100 units up sits halfway.
        /// </summary>
        public FloatRange heightRange = new FloatRange(50f, 150f);

        protected GameplayZoneBase zoneA;
        protected GameplayZoneBase zoneB;
        [SerializeField]
        protected LineRenderer lineR;
        [SerializeField]
        protected LineRenderer minimapLineR;

        protected Gradient gradient;
        protected Gradient mmGradient;

        protected GradientColorKey[] colorKeys;
        protected GradientAlphaKey[] alphaKeys;
        protected GradientAlphaKey[] mmAlphaKeys;

        protected Transform cameraTransform;

        public void Init(GameplayZoneBase zoneA, GameplayZoneBase zoneB)
        {
            this.zoneA = zoneA;
            this.zoneB = zoneB;

            lineR.positionCount = 5;
            minimapLineR.positionCount = 5;

            Vector3 posA = MapHeightQueries.GetAlignedPosition(zoneA.core.position, true);
            Vector3 posB = MapHeightQueries.GetAlignedPosition(zoneB.core.position, true);

            // Each end is pulled 150 units toward the other zone, so zones 1000 apart get a
            // 700-unit line, and zones under 300 apart get ends that pass each other.
            Vector3 startPos = Vector3.MoveTowards(posA, posB, 150f);
            Vector3 endPos = Vector3.MoveTowards(posB, posA, 150f);

            Vector3[] points = new Vector3[5];
            // The points sit at 0, 0.15, 0.5, 0.85 and 1 along the line, matching the alpha key
            // times set in SceneUpdate, so the fades happen over the outer 15 percent at each end.
            points[0] = Vector3.Lerp(startPos, endPos, 0f);
            points[1] = Vector3.Lerp(startPos, endPos, 0.15f);
            points[2] = Vector3.Lerp(startPos, endPos, 0.5f);
            points[3] = Vector3.Lerp(startPos, endPos, 0.85f);
            points[4] = Vector3.Lerp(startPos, endPos, 1f);

            lineR.SetPositions(points);
            minimapLineR.SetPositions(points);

            gradient = new Gradient();
            mmGradient = new Gradient();

            alphaKeys = new GradientAlphaKey[5];
            // All five keys start out identical until SceneUpdate replaces them; these arrays are
            // kept and overwritten on every update.
            alphaKeys[0] = alphaKeys[1] = alphaKeys[2] = alphaKeys[3] = alphaKeys[4] = new GradientAlphaKey(0f, 0f);

            mmAlphaKeys = new GradientAlphaKey[5];
            mmAlphaKeys[0] = mmAlphaKeys[1] = mmAlphaKeys[2] = mmAlphaKeys[3] = mmAlphaKeys[4] = new GradientAlphaKey(1f, 0f);

            colorKeys = new GradientColorKey[5];
            colorKeys[0] = colorKeys[1] = colorKeys[2] = colorKeys[3] = colorKeys[4] = new GradientColorKey(Color.white, 0f);

            gradient.SetKeys(colorKeys, alphaKeys);

            lineR.colorGradient = gradient;
            // The minimap gradient gets its keys only in SceneUpdate, so until then it keeps the
            // defaults of a new Gradient.
            minimapLineR.colorGradient = mmGradient;

            cameraTransform = CameraMarkerManager.GetCamera(eCameraMarkers.Main, false).transform;
        }

        protected override void SceneUpdate()
        {
            //if zoneA || zoneB are turned off - set the effect off and return
            if (!zoneA.isActiveAndEnabled || !zoneB.isActiveAndEnabled) { lineR.gameObject.SetActiveLazy(false); minimapLineR.gameObject.SetActiveLazy(false); return; }
            else { lineR.gameObject.SetActiveLazy(true); minimapLineR.gameObject.SetActiveLazy(true); }

            Color colorA = zoneA.core.allegiance.allegianceColor;
            Color colorB = zoneB.core.allegiance.allegianceColor;

            // Zone A's color holds over the first third and zone B's over the last third, blending
            // through their midpoint color at the center.
            colorKeys[0] = new GradientColorKey(colorA, 0f);
            colorKeys[1] = new GradientColorKey(colorA, 0.33f);
            colorKeys[2] = new GradientColorKey(Color.Lerp(colorA, colorB, 0.5f), 0.5f);
            colorKeys[3] = new GradientColorKey(colorB, 0.66f);
            colorKeys[4] = new GradientColorKey(colorB, 1f);

            float alpha = GetAlpha();

            // The world line fades from transparent at both ends up to the computed alpha between
            // 0.15 and 0.85.
            alphaKeys[0] = new GradientAlphaKey(0f, 0f);
            alphaKeys[1] = new GradientAlphaKey(alpha, 0.15f);
            alphaKeys[2] = new GradientAlphaKey(alpha, 0.5f);
            alphaKeys[3] = new GradientAlphaKey(alpha, 0.85f);
            alphaKeys[4] = new GradientAlphaKey(0f, 1f);

            gradient.SetKeys(colorKeys, alphaKeys);
            mmGradient.SetKeys(colorKeys, mmAlphaKeys);

            lineR.colorGradient = gradient;
            minimapLineR.colorGradient = mmGradient;
        }

        protected virtual float GetAlpha()
        {
            // Taking the minimum makes the line only as visible as the weaker factor allows, so
            // being either close or low is enough to dim it.
            float t = Mathf.Min(GetDistanceT(), GetHeightT());
            return alphaRange.Lerp(t, false);
        }

        protected virtual float GetHeightT()
        {
            float height = cameraTransform.position.y - MapHeightQueries.GetCoarseHeightAt(cameraTransform.position, false); //camera height above the terrain
            return heightRange.InverseLerp(height, false);
        }

        protected virtual float GetDistanceT()
        {
            // Distance is measured from this component's own transform rather than from the line's
            // points.
            float dist = Vector3.Distance(transform.position, cameraTransform.position); //distance to camera
            return distRange.InverseLerp(dist, false);
        }
    }
}
