/*
 * Scales an object by its distance to the main camera, either once each time it is enabled or
 * repeatedly on a real-time timer. The distance is mapped into distRange, and that position picks
 * a factor in scaleRange. The factor always multiplies the scale captured in Awake, so repeated
 * updates never compound. GetScale and ApplyScale are virtual so subclasses can change the mapping
 * or what gets scaled.
 */
using UnityEngine;

namespace meldefen.Regiments.Projectiles
{
    /// <summary>
    /// For small effect elements scaling based on camera distance (i.e. impact flash on a bullet impact)
    /// </summary>
    public class DistanceScaler : MonoBehaviour
    {
        public FloatRange scaleRange = new FloatRange(0.5f, 1f);
        public FloatRange distRange = new FloatRange(50, 500);

        [Tooltip("Will work slightly faster if disabled and just scales once")]
        public bool updateOnEnableOnly = true;

        protected Vector3 initScale;
        protected Transform cameraTransform;
        protected bool isCameraCached;
        protected WaitForSecondsRealtime wfs;

        private void Awake()
        {
            initScale = transform.localScale;
            // Each instance waits 0.15 to 0.2 real seconds between updates, so many instances
            // don't all recompute on the same frames.
            wfs = new WaitForSecondsRealtime(0.15f + UnityEngine.Random.Range(0, 0.05f));
        }

        private void OnEnable()
        {
            // The camera transform is looked up on the first enable and reused after that.
            if (!isCameraCached)
            {
                cameraTransform = CameraMarkerManager.GetCamera(eCameraMarkers.Main).transform;
                isCameraCached = true;
            }

            if (updateOnEnableOnly)
            {
                // This path scales once on enable and does not keep updating.
                ApplyScale(GetScale());
                return;
            }
            // The loop only stops when its coroutines are stopped, e.g. by deactivating the
            // GameObject; the next enable starts a fresh loop.
            StartCoroutine(ScaleUpdateCoroutine());
        }

        System.Collections.IEnumerator ScaleUpdateCoroutine()
        {
            while (true)
            {
                float newScale = GetScale();
                ApplyScale(newScale);                
                yield return wfs;
            }
        }

        protected virtual float GetScale()
        {
            float distToCam = Vector3.Distance(transform.position, cameraTransform.position);
            float distLerp = distRange.InverseLerp(distToCam);
            return scaleRange.Lerp(distLerp);
        }

        protected virtual void ApplyScale(float scale)
        {
            transform.localScale = initScale * scale;
        }
    }
}
