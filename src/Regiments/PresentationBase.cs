/*
 * Base for components that show or hide the PresentationElements on the same object every scene
 * update. Scene setup finds that controller and the main camera's transform; each update asks the
 * subclass's RenderingCheck and passes the answer to Switch, which skips unchanged states. Nothing
 * is checked until the elements have been cached.
 */
using UnityEngine;


namespace meldefen.Regiments {
    public abstract class PresentationBase : SceneBehaviour {
        public enum eManualOverride {
            None,
            ForceRender,
            ForceHide
        }

        protected enum eRenderStatus {
            NA,
            NotRendered,
            Rendered
        }

        /// <summary>
        /// Set this through another component,
        /// this is just here for convenience!
        /// </summary>
        public bool shouldRender;

        public float transitionDistance = 25.0f;
        public float cameraDistanceLimit = 500.0f;

        public bool displayBeforeLimit = true;
        public bool displayAfterLimit;

        public eManualOverride manualOverride;

        protected Transform thisTransform;
        protected Transform camTransform;

        protected eRenderStatus isRendered;
        protected PresentationElements visEntController;

        protected override void OnSceneSetUp() {
            base.OnSceneSetUp();

            // Reset at setup; SceneUpdate overwrites it on every update once elements are cached.
            shouldRender = false;
            visEntController = GetComponent<PresentationElements>();

            thisTransform = transform;
            camTransform = CameraMarkerManager.GetCamera(eCameraMarkers.Main).transform;
        }

        protected override void SceneUpdate() {
            // With Manual caching this stays false until something calls Cache or ForceSwitch on
            // the elements.
            if (visEntController.isCached) {
                shouldRender = RenderingCheck();
                visEntController.Switch(shouldRender);
            }
        }

        protected abstract bool RenderingCheck();

        /// <summary>
        /// ForceRender, and any value other than ForceHide, renders.
        /// </summary>
        protected virtual bool ManualOverrideCheck() {
            if (manualOverride == eManualOverride.ForceHide)
                return false;

            return true;
        }
    }
}
