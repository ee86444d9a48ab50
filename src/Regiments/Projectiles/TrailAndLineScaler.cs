/*
 * Scales trail, line and arrow renderers found under this object by distance to the main camera,
 * on a repeating real-time timer started each time the object is enabled. Awake records which
 * renderers exist and their original widths, trail time and local scale. Every update scales those
 * originals, so the results never compound. One factor, interpolated between the scaleRange bounds
 * and boosted at the far end by a global multiplier, drives all three renderers.
 */
using UnityEngine;

namespace meldefen.Regiments.Projectiles
{
    /// <summary>
    /// For the bullet trails and ballistic projectile lines, scales it based on camera distance
    /// </summary>
    public class TrailAndLineScaler : MonoBehaviour
    {
        /// <summary>
        /// Also stretches length: trail time for trails, and local Z scale for lines.
        /// </summary>
        public bool scaleLength;
        public FloatRange scaleRange = new FloatRange(0.2f, 1f);
        public FloatRange distRange = new FloatRange(50, 500);

        protected Transform cameraTransform;

        protected TrailRenderer trailR;
        protected LineRenderer lineR;
        protected ArrowRenderer arrowR;

        protected float initTRWidthMult;
        protected float initLRWidthMult;

        // which ones are present
        protected bool trFound;
        protected bool lrFound;
        protected bool arFound;

        protected WaitForSecondsRealtime wfs;

        // trail time depends on its time setting and effects end-point scale
        protected Vector3 localScale;
        protected float originalTime;

        private void Awake()
        {
            trailR = GetComponentInChildren<TrailRenderer>();
            lineR = GetComponentInChildren<LineRenderer>();
            arrowR = GetComponentInChildren<ArrowRenderer>();

            // Any of the three may be missing; the flags skip absent renderers in the loop.
            trFound = trailR != null;
            lrFound = lineR != null;
            arFound = arrowR != null;

            if (trFound)
            {
                initTRWidthMult = trailR.widthMultiplier;
            }
            if (lrFound)
            {
                initLRWidthMult = lineR.widthMultiplier;
            }

            // The camera is looked up once in Awake, so the main camera must exist by then.
            cameraTransform = CameraMarkerManager.GetCamera(eCameraMarkers.Main).transform;
            if (trFound)
            {
                originalTime = trailR.time;
            }

            // anti-sync
            wfs = new WaitForSecondsRealtime(0.15f + UnityEngine.Random.Range(0, 0.05f));

            localScale = transform.localScale;
        }

        private void OnEnable()
        {
            StartCoroutine(ScaleUpdate());
        }
        
        System.Collections.IEnumerator ScaleUpdate()
        {
            while (true)
            {
                float distToCam = Vector3.Distance(transform.position, cameraTransform.position);
                float distLerp = distRange.InverseLerp(distToCam);
                // Example: floor 0.2, ceil 1, extra scaling 1 and distLerp 0.5 give 0.6.
                float lerpRes = Mathf.Lerp(scaleRange.floor, scaleRange.ceil * RENDERINGOVERRIDES.PROJ_EXTRA_SCALING, distLerp);

                if (trFound)
                {
                    trailR.widthMultiplier = initTRWidthMult * lerpRes;                    
                    if (scaleLength)
                    {
                        // Trail length follows the factor but never exceeds 1.5 times the original
                        // time.
                        trailR.time = originalTime * Mathf.Min(lerpRes, 1.5f);
                    }
                }

                if (lrFound)
                {
                    lineR.widthMultiplier = initLRWidthMult * lerpRes;                    
                    if (scaleLength)
                    {
                        // Only the Z axis is scaled, from the Awake-time scale.
                        transform.localScale = localScale.CopySetZ(localScale.z * lerpRes);
                    }
                }

                if (arFound)
                {
                    // The arrow gets the raw factor, since no original width is stored for it.
                    arrowR.widthMult = lerpRes;
                }

                yield return wfs;
            }
        }
    }
}
