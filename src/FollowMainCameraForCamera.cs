/*
 * Camera variant of the follower: after copying the main camera's transform, it also mirrors field
 * of view and near/far clip planes onto this object's Camera, each behind its own flag.
 */
using UnityEngine;

namespace meldefen
{
    using Regiments.Cameras;

    [RequireComponent(typeof(Camera))]
    public class FollowMainCameraForCamera : FollowMainCamera
    {
        public bool followFov = true;
        public bool followClipPlanes = true;

        protected Camera thisCamera;

        protected override void Awake()
        {
            base.Awake();
            thisCamera = GetComponent<Camera>();
        }

        protected override void MainCameraFinishedMovementHandler()
        {
            AdjustTransform();

            if (followFov)
                thisCamera.fieldOfView = mainCam.fieldOfView;

            if (followClipPlanes)
            {
                thisCamera.nearClipPlane = mainCam.nearClipPlane;
                thisCamera.farClipPlane = mainCam.farClipPlane;
            }
        }
    }
}
