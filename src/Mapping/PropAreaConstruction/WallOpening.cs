/*
 * Edit-mode component that marks an opening on a wall. snapPos is the point on the wall's path
 * closest to this object's position. It is recomputed on every read from the path's current
 * points, so it follows both the object and the path. The gizmo draws it as a blue point, and
 * SnapToWall moves the object onto it.
 */
using meldefen.Mapping.Markup;
using meldefen.Math3d;
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
    [ExecuteInEditMode]
    public class WallOpening : MonoBehaviour
    {
        public MultiPropParameters propParams;
        public WallPath wall;

        public Vector3 snapPos
        {
            get 
            {
                var pointsPath = wall.path.GetActualPoints();
                return PathUtils.GetClosestPoint(transform.position, pointsPath, true);
            }
        }

        void SnapToWall()
        {
            transform.position = snapPos;
        }

        private void OnDrawGizmos()
        {
            // Skips drawing while no wall is assigned, because snapPos reads wall.path.
            if (wall == null)
                return;

            Visualizer.primitives().Point(snapPos, Color.blue, 1f);
        }
    }
}
