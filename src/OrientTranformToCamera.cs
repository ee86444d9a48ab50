/*
 * Turns this object to match the main camera's orientation, either fully or only around the
 * vertical axis, and does so once every three frames. A static counter spreads instances across
 * the three frame slots so their updates are staggered.
 */
using UnityEngine;
namespace meldefen
{
    public class OrientTranformToCamera : SceneBehaviour
    {
        public bool rotateOnlyArountVerticaleAxis;
        protected Transform cameraTransform;

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            cameraTransform = CameraMarkerManager.GetCamera(eCameraMarkers.Main).transform;
            // Instances set up in turn get slots 1, 2, 0, 1 and so on. Each instance updates only
            // when its own frame counter reaches its slot.
            counter = (counter + 1)%3;
            updateScheduleID = counter;
        }

        private static int counter;
        private int updateScheduleID;
        private int frameID;
        protected override void SceneUpdate()
        {
            frameID = (frameID+1)%3;
            if (frameID == updateScheduleID)
            {
                var eulerRot = cameraTransform.eulerAngles;

                if (rotateOnlyArountVerticaleAxis)
                {
                    // Keeps this object's own X and Z angles and takes only the camera's Y angle.
                    eulerRot.x = transform.eulerAngles.x;
                    eulerRot.z = transform.eulerAngles.z;
                }

                transform.eulerAngles = eulerRot;
            }
        }
    }

}
