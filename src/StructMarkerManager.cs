/*
 * Maps each structure marker type to one StructMarker and returns that marker's GameObject.
 * Markers register in Awake and unregister in OnDestroy while the manager exists. A lookup that
 * misses the dictionary scans the scene, then registers and returns the first marker of that type.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using meldefen;

namespace meldefen
{
    public class StructMarker : MonoBehaviour
    {
        public eStructureMarkers markerType;

        void Awake()
        {
            // Skipped when no manager is active; the fallback scan in GetGO can still find this
            // marker later.
            if (StructMarkerManager.active == null) return;
            StructMarkerManager.active.Register(this);
        }

        void OnDestroy()
        {
            if (StructMarkerManager.active == null) return;
            StructMarkerManager.active.Unregister(this);
        }
    }

    public class StructMarkerManager : GlobalBehaviour
    {
        static SingletonAccessor<StructMarkerManager> ia = new SingletonAccessor<StructMarkerManager>();
        public static StructMarkerManager active { get { return ia.instance; } }

        private Dictionary<eStructureMarkers, StructMarker> dictionary = new Dictionary<eStructureMarkers, StructMarker>();

        public void Register(StructMarker marker)
        {
            // Two markers of the same type cannot both be registered; the second one to register
            // throws.
            if (dictionary.ContainsKey(marker.markerType))
            {
                throw new Exception("Marker " + marker.markerType + "  already registered");
            }

            dictionary.Add(marker.markerType, marker);
        }

        public void Unregister(StructMarker marker)
        {
            if (dictionary.Remove(marker.markerType) == false)
            {
                throw new Exception("Trying to unregister a Marker " + marker.markerType + " that was not registered");
            }
        }

        public static GameObject GetGO(eStructureMarkers markerType, bool nullAllowed = false)
        {
            StructMarker marker;
            if (!active.dictionary.TryGetValue(markerType, out marker))
            {
                marker = active.FallbackSearch(markerType);
                if(marker == null)
                {
                    // With nullAllowed, a type missing from the scene returns null instead of
                    // throwing.
                    if (nullAllowed) { return null; }

                    throw new Exception("Failed to find marker " + markerType);
                }
            }

            return marker.gameObject;
        }

        StructMarker FallbackSearch(eStructureMarkers markerType)
        {
            var markers = FindObjectsOfType<StructMarker>();
            for(int ii = 0; ii < markers.Length; ii++)
            {
                if (markers[ii].markerType == markerType)
                {
                    // If several markers match, the first one FindObjectsOfType returns wins;
                    // registering it lets later lookups hit the dictionary directly.
                    Register(markers[ii]);
                    return markers[ii];
                }
            }

            return null;
        }
    }
}
