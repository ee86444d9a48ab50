/*
 * Draws debug shapes as Unity debug lines, each kept on screen for displayDuration seconds and
 * depth-tested when depthTest is set. Every shape it draws goes through Line, Ray or
 * Debug.DrawLine with those two settings, so changing the fields affects all of them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.DebugVisualization
{
    public class DebugDrawer : IDrawer
    {
        public float displayDuration;
        public bool depthTest;

        public DebugDrawer(float displayDuration, bool depthTest = true)
        {
            this.displayDuration = displayDuration;
            this.depthTest = depthTest;
        }

        public void Box(Vector3 center, Vector3 size, Color color)
        {
            // These are half extents, with xs on world X, ys on Z (forward) and zs on Y (up). For
            // size (2, 4, 6) they are (1,0,0), (0,0,3) and (0,2,0).
            var xs = Vector3.Scale(Vector3.right, size / 2f);
            var ys = Vector3.Scale(Vector3.forward, size / 2f);
            var zs = Vector3.Scale(Vector3.up, size / 2f);

            // Corners are listed in order around each face, so joining index i to (i + 1) % 4
            // walks the rectangle and the 3-to-0 step closes it. The bottom face uses the same
            // order, so upper[i] and bottom[i] lie on the same vertical edge.
            var upper = new List<Vector3>
            {
                center + zs + xs + ys,
                center + zs - xs + ys,
                center + zs - xs - ys,
                center + zs + xs - ys
            };
            var bottom = new List<Vector3>
            {
                center - zs + xs + ys,
                center - zs - xs + ys,
                center - zs - xs - ys,
                center - zs + xs - ys
            };

            for (int i = 0; i < 4; i++)
            {
                var a = upper[i];
                var b = upper[(i + 1) % 4];
                // Box edges use displayDuration and depthTest, like the other shapes.
                Debug.DrawLine(a, b, color, this.displayDuration, this.depthTest);
            }

            for (int i = 0; i < 4; i++)
            {
                var a = bottom[i];
                var b = bottom[(i + 1) % 4];
                Debug.DrawLine(a, b, color, this.displayDuration, this.depthTest);
            }

            for (int i = 0; i < 4; i++)
            {
                Debug.DrawLine(upper[i], bottom[i], color, this.displayDuration, this.depthTest);
            }
        }

        public void Circle(Vector3 position, Color color, float radius)
        {
            // Consecutive points of the 20-point circle are joined; no extra segment from the last
            // point back to the first is drawn here.
            var points = Math3d.Construct.MakeCircleXZ(position, radius, 20);
            for (int i = 0; i < (points.Count - 1); i++)
            {
                this.Line(points[i], points[i + 1], color);
            }
        }

        public void Sphere(Vector3 position, Color color, float radius)
        {
        }

        public void Point(Vector3 position, Color color, float length)
        {
            // Draws a flat cross in the XZ plane with an arm of the given length on each side of
            // the position.
            this.Ray(position, Vector3.forward * length, color);
            this.Ray(position, Vector3.back * length, color);
            this.Ray(position, Vector3.left * length, color);
            this.Ray(position, Vector3.right * length, color);
        }

        public void Point(Matrix4x4 trs, Color color, float length)
        {
            Vector3 p = trs._T();
            Point(p, color, length);
        }

        public void Point(Matrix4x4 trs, Color color)
        {
            Vector3 p = trs._T();
            // The cross arm length is the magnitude of the vector trs._S() returns.
            float s = trs._S().magnitude;
            Point(p, color, s);
        }

        public void Line(Vector3 from, Vector3 to, Color color)
        {
            Debug.DrawLine(from, to, color, this.displayDuration, this.depthTest);
        }

        public void Ray(Vector3 from, Vector3 direction, Color color)
        {
            Debug.DrawRay(from, direction, color, this.displayDuration, this.depthTest);
        }
    }
}
