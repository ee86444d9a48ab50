/*
 * Central access point for debug drawing, with one set of drawers based on gizmos and one based on
 * debug draw. Each drawer is created lazily on first use and cached in a public static field. The
 * shape and mesh drawers are built on the matching primitive drawer, so each type shares one
 * instance of each. primitives, basics and mesh pick a set by eVisType, and any value other than
 * Gizmo selects the debug set.
 */
using UnityEngine;

namespace meldefen
{
    using DebugVisualization;

    public static class Visualizer
    {
        public static GizmoDrawer _gizmoDrawer;
        public static DebugDrawer _debugDrawer;

        public static BasicShapeDrawer _gizmoBasic;
        public static BasicShapeDrawer _debugBasic;

        public static MeshDrawer _gizmoMesh;
        public static MeshDrawer _debugDrawMesh;

        /// <summary>
        /// The getter stores the result of ?? back into _gizmoDrawer, so a new drawer is created
        /// only while the field is null. Setting null therefore causes a fresh instance on the next
        /// read.
        /// </summary>
        public static GizmoDrawer gizmoDrawer { get => _gizmoDrawer = _gizmoDrawer ?? new GizmoDrawer(); set => _gizmoDrawer = value; }
        public static DebugDrawer debugDrawer { get => _debugDrawer = _debugDrawer ?? new DebugDrawer(1f);  set => _debugDrawer = value;  }

        public static BasicShapeDrawer gizmoBasic => _gizmoBasic = _gizmoBasic ?? new BasicShapeDrawer(gizmoDrawer);
        public static BasicShapeDrawer debugBasic => _debugBasic = _debugBasic ?? new BasicShapeDrawer(debugDrawer);

        public static MeshDrawer gizmoMesh => _gizmoMesh = _gizmoMesh ?? new MeshDrawer(gizmoDrawer, gizmoBasic);
        public static MeshDrawer debugDrawMesh => _debugDrawMesh = _debugDrawMesh ?? new MeshDrawer(debugDrawer, debugBasic);


        public static IDrawer primitives(eVisType type = eVisType.Gizmo)
        {
            switch (type)
            {
                case eVisType.Gizmo: return gizmoDrawer;
                default: return debugDrawer;
            }
        }

        public static IBasicShapes basics(eVisType type = eVisType.Gizmo)
        {
            switch (type)
            {
                case eVisType.Gizmo: return gizmoBasic;
                default: return debugBasic;
            }
        }

        public static IMeshDrawer mesh(eVisType type = eVisType.Gizmo, float crossSize = 2f)
        {
            switch (type)
            {
                case eVisType.Gizmo:
                    // crossSize is written on the shared instance, so it persists for later users
                    // until the next mesh call sets it again.
                    gizmoMesh.crossSize = crossSize;
                    return gizmoMesh;

                default:
                    debugDrawMesh.crossSize = crossSize;
                    return debugDrawMesh;
            }
        }

        /// <summary>
        /// Maps camera distance to a size. InverseLerp clamps distance into the [minCamRange,
        /// maxCamRange] range, then Lerp interpolates the size. For example, with range 0 to 100
        /// and sizes 1 to 5, a distance of 50 gives t 0.5 and size 3.
        /// </summary>
        public static float GetGizmoDistScale(Vector3 point, float maxSize, float minSize, float maxCamRange, float minCamRange = 0)
        {
            float dist = WPUtils.GetDistanceToCurrentCamera(point);
            float remappedDist = Mathf.InverseLerp(minCamRange, maxCamRange, dist);

            return Mathf.Lerp(minSize, maxSize, remappedDist);
        }

        /// <summary>
        /// Grows linearly without clamping. With sizeStep 1 and distStep 10, a distance of 35 gives
        /// 3.5. A distStep of 0 yields infinity or NaN.
        /// </summary>
        public static float GetGizmoDistMult(Vector3 point, float sizeStep, float distStep)
        {
            float dist = WPUtils.GetDistanceToCurrentCamera(point);

            return (dist / distStep) * sizeStep;
        }

    }
}
