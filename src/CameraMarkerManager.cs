/*
 * Keeps one camera marker per marker type in a dictionary and answers camera lookups by type.
 * Markers add and remove themselves through Register and Unregister. Update copies the main
 * camera's position into a static field each frame, so other code can read it without a lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen
{
    public class CameraMarkerManager : GlobalBehaviour
    {
        static SingletonAccessor<CameraMarkerManager> ia = new SingletonAccessor<CameraMarkerManager>();
        public static CameraMarkerManager active { get { return ia.instance; } }

        /// <summary>
        /// Created lazily on the first Register, so it stays null until a marker has registered.
        /// </summary>
        private Dictionary<eCameraMarkers, CameraMarker> dictionary;

        public static Vector3 mainCamPos;

        public void Register(CameraMarker marker)
        {
            if (dictionary == null) { dictionary = new Dictionary<eCameraMarkers, CameraMarker>(); }

            // A second marker of the same type throws instead of replacing the first one.
            if (dictionary.ContainsKey(marker.markerType))
            {
                throw new Exception("Marker already registered");
            }

            dictionary.Add(marker.markerType, marker);
        }

        public void Unregister(CameraMarker marker)
        {
            if (dictionary.Remove(marker.markerType) == false)
            {
                throw new Exception("Trying to unregister a Marker that was not registered");
            }
        }

        private void Update()
        {
            if (!isSetUp) return;

            // Skipped until setup completes; after that a Main marker must be registered, or
            // GetCamera throws.
            mainCamPos = GetCamera(eCameraMarkers.Main).transform.position;
        }

        public static Camera GetCamera(eCameraMarkers markerType, bool allowFail = false)
        {
            // Requesting the Editor type throws on every call, whatever allowFail is.
            if (markerType == eCameraMarkers.Editor) { throw new UnityException("CameraMarkerException: Trying to get Editor camera outside Editor"); }

            CameraMarker marker;
            // A missing type throws only when allowFail is false; with allowFail true the lookup
            // falls through and returns null.
            if (!active.dictionary.TryGetValue(markerType, out marker) &&
                !allowFail && marker == null)
            {
                throw new UnityException("Camera " + markerType + " not found");
            }

            if (marker == null) { return null; }

            return marker.cam;
        }

        private CameraMarker FallbackSearch(eCameraMarkers markerType)
        {
            var markers = FindObjectsOfType<CameraMarker>();
            for (int ii = 0; ii < markers.Length; ii++)
            {
                if (markers[ii].markerType == markerType)
                {
                    Register(markers[ii]);
                    return markers[ii];
                }
            }
            return null;
        }
    }
}
