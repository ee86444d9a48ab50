using UnityEngine;

namespace meldefen
{
    /// <summary>
    /// Attach this to a camra to register it with the CameraMarkerManager
    /// </summary>
    public class CameraMarker : MonoBehaviour
    {
        public eCameraMarkers markerType;
        public Camera cam { get; protected set; }

        /// <summary>
        /// cam is set in Awake so it is ready before OnEnable registers the marker.
        /// </summary>
        void Awake()
        {
            cam = GetComponent<Camera>();
        }

        void OnEnable()
        {
            // Enabling a second marker with the same type throws.
            CameraMarkerManager.active.Register(this);
        }

        void OnDisable()
        {
            CameraMarkerManager.active.Unregister(this);
        }
    }
}
