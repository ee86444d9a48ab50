/*
 * Maps each canvas marker type to one FadeGroupMarker and returns the FadeGroup on that marker's
 * object. Markers register in Awake and unregister in OnDestroy, but only while the manager
 * singleton exists. A lookup for an unregistered type scans the scene, registers the first match
 * and returns it. This lets markers that woke before the manager still be found.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using meldefen.Fadeables;
using meldefen;

namespace meldefen
{
    public class FadeGroupMarker : MonoBehaviour
    {
        public eCanvasMarkers markerType;

        FadeGroup _fg;
        /// <summary>
        /// Caches the FadeGroup on first read, and fetches it again whenever the cached reference
        /// reads as null.
        /// </summary>
        public FadeGroup fg
        {
            get
            {
                if (_fg == null)
                    _fg = GetComponent<FadeGroup>();
                return _fg;
            }
        }

        void Awake()
        {
            _fg = GetComponent<FadeGroup>();

            // With no active manager the marker stays unregistered, and only the fallback scan in
            // GetFadeGroup can find it later.
            if (FadeGroupMarkerManager.active == null) return;
            FadeGroupMarkerManager.active.Register(this);
        }

        void OnDestroy()
        {
            if (FadeGroupMarkerManager.active == null) return;
            FadeGroupMarkerManager.active.Unregister(this);
        }
    }

    public class FadeGroupMarkerManager : GlobalBehaviour
    {
        static SingletonAccessor<FadeGroupMarkerManager> ia = new SingletonAccessor<FadeGroupMarkerManager>();
        public static FadeGroupMarkerManager active { get { return ia.instance; } }

        private Dictionary<eCanvasMarkers, FadeGroupMarker> dictionary = new Dictionary<eCanvasMarkers, FadeGroupMarker>();

        public void Register(FadeGroupMarker marker)
        {
            if (dictionary.ContainsKey(marker.markerType))
            {
                throw new Exception("Marker " + marker.markerType + " already registered");
            }

            dictionary.Add(marker.markerType, marker);
        }

        public void Unregister(FadeGroupMarker marker)
        {
            if (dictionary.Remove(marker.markerType) == false)
            {
                throw new Exception("Trying to unregister a Marker " + marker.markerType + " that was not registered");
            }
        }

        public static FadeGroup GetFadeGroup(eCanvasMarkers markerType)
        {
            FadeGroupMarker marker;
            // For example, a marker that woke before the manager misses here, is found and
            // registered by the scan, and later lookups for its type hit the dictionary.
            if(!active.dictionary.TryGetValue(markerType, out marker))
            {
                marker = active.FallbackSearch(markerType);
                // A type with no marker anywhere in the scene always throws; this lookup has no
                // path that returns null.
                if (marker == null) { throw new Exception("Failed to find marker " + markerType); }
            }

            return marker.fg;
        }

        FadeGroupMarker FallbackSearch(eCanvasMarkers markerType)
        {
            var markers = FindObjectsOfType<FadeGroupMarker>();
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

        public static GameObject GetGO(eCanvasMarkers markerType)
        {
            return GetFadeGroup(markerType).gameObject;
        }
    }
}
