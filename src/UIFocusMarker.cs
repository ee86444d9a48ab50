/*
 * Registers this UI element with the active UIFocusMarkerManager under its markerType in Awake,
 * removes it on destroy, and reports its rectangle in screen space.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldefen
{
    public class UIFocusMarker : MonoBehaviour
    {
        public RectTransform rectTr { get; protected set; }
        public eFocusMarkers markerType;

        void Awake()
        {
            rectTr = GetComponent<RectTransform>();
            // With no active manager at Awake, the marker is never registered and cannot be found
            // through the manager.
            if (UIFocusMarkerManager.active==null) return;
            UIFocusMarkerManager.active.Register(this);
        }

        private Canvas parentCanvas;
        private void Start()
        {
            // The canvas is found in Start, so before then the parameterless overload passes a
            // null canvas.
            parentCanvas = GetComponentInParent<Canvas>();
        }

        private void OnDestroy()
        {
            if (UIFocusMarkerManager.active == null) return;
            UIFocusMarkerManager.active.Unregister(this);
        }

        public Rect GetScreenSpaceRect() => rectTr.GetScreenSpaceRect(parentCanvas);
        public Rect GetScreenSpaceRect(Canvas targetCanvas) => rectTr.GetScreenSpaceRect(targetCanvas);
    }
}
