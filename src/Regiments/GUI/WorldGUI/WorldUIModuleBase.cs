/*
 * Base for world-space UI modules. Awake caches the main camera, its transform, this object's
 * RectTransform and its transform for subclasses. Start is an empty hook for subclasses to
 * override.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public abstract class WorldUIModuleBase : MonoBehaviour
    {
        protected Camera camera;
        protected Transform cameraTransform;
        protected RectTransform rectTransform;
        protected Transform thisTransform;

        protected virtual void Awake()
        {
            camera = CameraMarkerManager.GetCamera(eCameraMarkers.Main);
            cameraTransform = camera.transform;
            // This is null when the object has no RectTransform, such as on a plain world object.
            rectTransform = GetComponent<RectTransform>();
            thisTransform = transform;
        }

        protected virtual void Start()
        {
        }
    }
}
