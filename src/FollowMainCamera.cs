/*
 * Re-aligns this transform to the main camera each time the camera finishes moving for a frame.
 */
using UnityEngine;

namespace meldefen
{
    using meldefen.Regiments.Cameras;

    public class FollowMainCamera : FollowMainCameraBase
    {
        protected override void MainCameraFinishedMovementHandler()
        {
            AdjustTransform();
        }
    }
}
