/*
 * Marks a scene position that the cine camera can follow or look at. It adds itself to
 * CineCameraController's focusPoints once, at scene setup or when enabled after setup, and removes
 * itself when disabled.
 */
using UnityEngine;

namespace meldefen.Regiments.Cameras
{
    public class CineFocusPoint : SceneBehaviour
    {
        /// <summary>
        /// Guards against adding this point twice when both OnEnable and OnSceneSetUp run.
        /// </summary>
        bool registered;
        public Vector3 pos
        {
            get { return transform.position; }
        }

        private void OnEnable()
        {
            // Before scene setup, registration is left to OnSceneSetUp.
            if (!isSetUpDone) return;
            if (!registered)
            {
                CineCameraController.active.focusPoints.ExclAdd(this);
                registered = true;
            }
        }

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            if (!registered)
            {
                CineCameraController.active.focusPoints.ExclAdd(this);
                registered = true;
            }
        }

        private void OnDisable()
        {
            if (registered)
            {
                CineCameraController.active.focusPoints.ExplRemove(this);
                registered = false;
            }
        }
    }
}
