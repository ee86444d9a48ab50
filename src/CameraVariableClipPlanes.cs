/*
 * Scales this camera's far clip distance with its height above the coarse map surface, recomputed
 * just before the camera culls each frame.
 */
using UnityEngine;

namespace meldefen
{
    public class CameraVariableClipPlanes : MonoBehaviour
    {
        private Camera cam;

        public FloatRange heightRange = new(15f, 100f);
        public FloatRange clipDistRange = new(1500f, 5000f);

        private void Awake() {
            cam = GetComponent<Camera>();
        }

        private void OnEnable() {
            // onPreCull is a static event raised for every camera, so OnDisable removes this
            // handler again and the check below ignores other cameras.
            Camera.onPreCull += OnAnyPreCull;
        }

        private void OnDisable() {
            Camera.onPreCull -= OnAnyPreCull;
        }

        private void OnAnyPreCull(Camera camera)
        {
            if (cam != camera) { return; }

            var height = Mathf.Max(0f, cam.transform.position.y - MapHeightQueries.GetCoarseHeightAt(cam.transform.position, false));
            var t = heightRange.InverseLerp(height, false);

            cam.farClipPlane = clipDistRange.Lerp(t, false);
        }
    }
}
