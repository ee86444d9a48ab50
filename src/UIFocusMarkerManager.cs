/*
 * Maps each eFocusMarkers value to at most one live UIFocusMarker. Registering a type that is
 * already taken, unregistering one that is not registered, or looking up an unknown type all
 * throw. The static GetScreenRect helpers look the marker up through active and return its screen
 * rectangle, measured against its own canvas or a given one.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Sirenix.OdinInspector;

namespace meldefen
{
    public class UIFocusMarkerManager : MonoBehaviour
    {
        private static SingletonAccessor<UIFocusMarkerManager> ia = new SingletonAccessor<UIFocusMarkerManager>();
        public static UIFocusMarkerManager active => ia.instance;
        
        private Dictionary<eFocusMarkers, UIFocusMarker> dictionary = new Dictionary<eFocusMarkers, UIFocusMarker>();

        public void Register(UIFocusMarker marker)
        {
            // A second marker of the same type throws here instead of replacing the first.
            if (dictionary.ContainsKey(marker.markerType)) throw new Exception($"Marker {marker.markerType} already registered");
            dictionary.Add(marker.markerType, marker);
        }

        public void Unregister(UIFocusMarker marker)
        {
            if (!dictionary.Remove(marker.markerType)) throw new Exception($"Trying to unregister a {marker.markerType} Marker that was not registered");
        }

        public static UIFocusMarker GetMarker(eFocusMarkers markerType)
        {
            if (!active.dictionary.TryGetValue(markerType, out var marker)) throw new Exception("Failed to find marker "+markerType);
            return marker;
        }

        public static Rect GetScreenRect(eFocusMarkers markerType) => GetMarker(markerType).GetScreenSpaceRect();
        public static Rect GetScreenRect(eFocusMarkers markerType, Canvas targetCanvas) => GetMarker(markerType).GetScreenSpaceRect(targetCanvas);
    }
}
