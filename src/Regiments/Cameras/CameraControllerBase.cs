/*
 * Base for camera controllers: after scene setup it holds the main camera and its transform, and
 * answers visibility tests against the six planes stored in frustrumPlanes.
 */
using UnityEngine;

namespace meldefen.Regiments.Cameras
{
    public abstract class CameraControllerBase : SceneBehaviour
    {
        public Transform camTr { get; protected set; }
        public new Camera camera { get; protected set; }

        /// <summary>
        /// IsInFrustrum tests against whatever was last written here; CineCameraController rewrites
        /// these planes in each LateUpdate.
        /// </summary>
        protected Plane[] frustrumPlanes = new Plane[6];

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            camera = CameraMarkerManager.GetCamera(eCameraMarkers.Main, false);
            camTr = camera.transform;
        }

        /// <summary>
        /// A point counts as visible when a cube of side boundsSize (10 by default) centred on it
        /// touches the frustum.
        /// </summary>
        public bool IsInFrustrum(Vector3 pos, float boundsSize = 10f)
        {
            return IsInFrustrum(new Bounds(pos, Vector3.one * boundsSize));
        }

        public bool IsInFrustrum(Bounds bounds)
        {
            return GeometryUtility.TestPlanesAABB(frustrumPlanes, bounds);
        }
    }
}
