/*
 * Points this object's Canvas at the camera found for camMarker. This happens either each time the
 * component is enabled or once at scene setup, depending on moment.
 */
using UnityEngine;

namespace meldefen.Regiments.GUI
{
    public class AttachCanvasToCamera : SceneBehaviour
    {
        // Fields
        public eCameraMarkers camMarker;
        /// <summary>
        /// Selects which of the two hooks assigns the camera; the other hook returns at once, so
        /// only one path ever sets it.
        /// </summary>
        public eMoment moment = eMoment.OnSetup;

        // Properties
        public override bool IS_UPDATE_RECEIVER => false;

        // Methods
        protected void OnEnable()
        {
            if (moment != eMoment.OnEnable)
                return;
            
            Canvas canvas = GetComponent<Canvas>();
            canvas.worldCamera = CameraMarkerManager.GetCamera(camMarker);
        }
        
        protected override void OnSceneSetUp()
        {
            if (moment != eMoment.OnSetup)
                return;

            Canvas canvas = GetComponent<Canvas>();
            canvas.worldCamera = CameraMarkerManager.GetCamera(camMarker);
        }
        
        // Enums
        public enum eMoment
        {
            OnEnable,
            OnSetup
        }
    }
}
