// Stand-in for UnityEngine.GeometryUtility's camera overload: the frustum planes of a camera's
// view-projection.
namespace UnityEngine
{
    public static partial class GeometryUtility
    {
        public static void CalculateFrustumPlanes(Camera camera, Plane[] planes) => CalculateFrustumPlanes(camera.projectionMatrix * camera.worldToCameraMatrix, planes);
    }
}
