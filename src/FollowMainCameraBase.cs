/*
 * Base for components that copy the main camera's pose after the camera has finished moving for
 * the frame, driven by an event rather than Update. Scene setup fetches the main camera and
 * subscribes the abstract handler to CameraControlManager.FrameMovementDone. OnEnable and
 * OnDisable re-subscribe and unsubscribe, but only when isSetUpDone is set. Subclasses call
 * AdjustTransform to apply the position chosen by followPosition plus manualOffset, and optionally
 * the rotation and scale.
 */
using UnityEngine;

namespace meldefen
{
    using meldefen.Regiments.Cameras;

    public abstract class FollowMainCameraBase : SceneBehaviour
    {
        public ePosFollowMode followPosition = ePosFollowMode.Full;

        public bool followRotation = true;
        public bool followScale = true;
        public Vector3 manualOffset;
        protected Camera mainCam;

        public enum ePosFollowMode
        {
            No,
            Full,
            XZOnly,
            XZTerrain
        }


        /// <summary>
        /// Reads through mainCam on each access, so it fails if used before OnSceneSetUp assigns
        /// mainCam.
        /// </summary>
        protected Transform mainCamTr => mainCam.transform;

        protected abstract void MainCameraFinishedMovementHandler();

        #region Setup

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            mainCam = CameraMarkerManager.GetCamera(eCameraMarkers.Main);

            CameraControlManager.FrameMovementDone += MainCameraFinishedMovementHandler;
        }

        /// <summary>
        /// Re-subscribes after a disable. Before setup, subscription is left to OnSceneSetUp, so
        /// the handler is not added twice.
        /// </summary>
        protected virtual void OnEnable()
        {
            if (!isSetUpDone)
                return;

            CameraControlManager.FrameMovementDone += MainCameraFinishedMovementHandler;
        }

        protected virtual void OnDisable()
        {
            if (!isSetUpDone)
                return;

            if (CameraControlManager.FrameMovementDone == null)
                return;

            CameraControlManager.FrameMovementDone -= MainCameraFinishedMovementHandler;
        }

        #endregion

        #region Define position changes

        protected void AdjustTransform()
        {
            transform.position = GetPosition() + manualOffset;

            if (followRotation)
                transform.rotation = mainCamTr.rotation;

            if (followScale)
                transform.localScale = mainCamTr.localScale;
        }

        protected Vector3 GetPosition()
        {
            switch (followPosition)
            {
                case ePosFollowMode.No: return transform.position;
                case ePosFollowMode.XZOnly: return Vector3Extensions._XZ(mainCamTr.position);
                case ePosFollowMode.XZTerrain: return MapHeightQueries.GetCoarseAlignedPosition(Vector3Extensions._XZ(mainCamTr.position), false);
                default: return mainCamTr.position;
            }
        }


        #endregion
    }
}
