/*
 * Draws the same shapes as DebugDrawer through Unity's Gizmos API, so it only draws when called
 * from a gizmo callback such as OnDrawGizmos. Every drawing path first asks CheckTheCamera whether
 * drawing is allowed, then swaps in its color, draws, and puts the previous Gizmos.color back.
 * This leaves the color unchanged for other gizmo code.
 */
using UnityEngine;
using meldefen.Math3d;

namespace meldefen.DebugVisualization
{
    public class GizmoDrawer : IDrawer
    {
        protected Color bkpColor;

        protected void SetNewColor(Color color)
        {
            // Only one color is saved, so each SetNewColor must be followed by RestoreColor before
            // the next SetNewColor, as every method here does.
            bkpColor = Gizmos.color;
            Gizmos.color = color;
        }

        protected void RestoreColor()
        {
            Gizmos.color = bkpColor;
        }

        public void Box(Vector3 center, Vector3 size, Color color)
        {
            if (!CheckTheCamera()) return;
            SetNewColor(color);
            Gizmos.DrawWireCube(center, size);
            RestoreColor();
        }

        public void Circle(Vector3 position, Color color, float radius)
        {
            if (!CheckTheCamera()) return;
            SetNewColor(color);
            var points = Construct.MakeCircleXZ(position, radius, 20);
            for (int i = 0; i < (points.Count - 1); i++)
            {
                Gizmos.DrawLine(points[i], points[i + 1]);
            }
            RestoreColor();
        }

        public void Sphere(Vector3 position, Color color, float radius)
        {
            if (!CheckTheCamera()) return;
            SetNewColor(color);
            Gizmos.DrawWireSphere(position, radius);
            RestoreColor();
        }

        public void Line(Vector3 from, Vector3 to, Color color)
        {
            if (!CheckTheCamera()) return;
            SetNewColor(color);
            Gizmos.DrawLine(from, to);
            RestoreColor();
        }

        public void Point(Vector3 position, Color color, float length)
        {
            if (!CheckTheCamera()) return;
            SetNewColor(color);
            Gizmos.DrawRay(position, Vector3.forward * length);
            Gizmos.DrawRay(position, Vector3.back * length);
            Gizmos.DrawRay(position, Vector3.left * length);
            Gizmos.DrawRay(position, Vector3.right * length);
            RestoreColor();
        }

        public void Point(Matrix4x4 trs, Color color, float length)
        {
            Vector3 p = trs._T();
            Point(p, color, length);
        }

        public void Point(Matrix4x4 trs, Color color)
        {
            Vector3 p = trs._T();
            // The arm length is the value _Max gives for trs._S(), where DebugDrawer uses the
            // magnitude instead.
            float s = trs._S()._Max();
            Point(p, color, s);
        }

        public void Ray(Vector3 from, Vector3 direction, Color color)
        {
            if (!CheckTheCamera()) return;
            SetNewColor(color);
            Gizmos.DrawRay(from, direction);
            RestoreColor();
        }

        /// <summary>
        /// Возвращает true, если рисовать можно, или в редакторе, или SceneCamera в режиме GameMode включена.
        /// </summary>
        private bool CheckTheCamera()
        {
            // In a build nothing is drawn. In game mode, drawing happens only while the camera
            // currently rendering is Camera.main.
            if (WPUtils.isBuild)
            {
                return false;
            }
            else if (WPUtils.isGameMode && (Camera.current != Camera.main))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
