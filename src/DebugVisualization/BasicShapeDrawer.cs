/*
 * Turns geometry values (bounds, point lists, paths, shapes with holes and triangles) into Box,
 * Line and Point calls on the single IDrawer given to the constructor. The overloads chain into
 * each other, for example MShapes to MShape to Path, so the rule for drawing a closing segment
 * lives only in the two Path loops.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.DebugVisualization
{
    public class BasicShapeDrawer : IBasicShapes {
        public IDrawer drawer;
        public BasicShapeDrawer (IDrawer drawer) {
            this.drawer = drawer;
        }
        public void Bounds (Bounds bounds, Color color) {
            drawer.Box(bounds.center, bounds.size, color);
        }
        /// <summary>
        /// Outlines only the horizontal rectangle of the bounds at the height of its center, as
        /// four lines going round the corners in order.
        /// </summary>
        public void BoundsXZ (Bounds bounds, Color color) {
            Vector3 tr = new Vector3(bounds.max.x, bounds.center.y, bounds.max.z);
            Vector3 tl = new Vector3(bounds.min.x, bounds.center.y, bounds.max.z);
            Vector3 bl = new Vector3(bounds.min.x, bounds.center.y, bounds.min.z);
            Vector3 br = new Vector3(bounds.max.x, bounds.center.y, bounds.min.z);
            drawer.Line(tr, tl, color);
            drawer.Line(tl, bl, color);
            drawer.Line(bl, br, color);
            drawer.Line(br, tr, color);
        }
        /// <summary>
        /// Only the center is moved into world space by the transform; the size is used as given,
        /// so the rotation and scale of tr do not change the box.
        /// </summary>
        public void Bounds (Bounds bounds, Color color, Transform tr) {
            bounds.center = tr.TransformPoint(bounds.center);
            drawer.Box(bounds.center, bounds.size, color);
        }

        /// <summary>
        /// The center is transformed, but the corners are placed at y = 0, so the outline lies on
        /// the ground plane whatever the height of the bounds; the moved center still shifts max
        /// and min in x and z.
        /// </summary>
        public void BoundsXZ (Bounds bounds, Color color, Transform tr) {
            bounds.center = tr.TransformPoint(bounds.center);
            Vector3 topRight = new Vector3(bounds.max.x, 0, bounds.max.z);
            Vector3 topLeft = new Vector3(bounds.min.x, 0, bounds.max.z);
            Vector3 bottomLeft = new Vector3(bounds.min.x, 0, bounds.min.z);
            Vector3 bottomRight = new Vector3(bounds.max.x, 0, bounds.min.z);
            drawer.Line(topRight, topLeft, color);
            drawer.Line(topLeft, bottomLeft, color);
            drawer.Line(bottomLeft, bottomRight, color);
            drawer.Line(bottomRight, topRight, color);
        }
        public void Path (MPath path, Color color) {
            // Uses the path's own isClosed flag instead of the default of the list overload.
            Path(path.points, color, path.isClosed);
        }
        /// <summary>
        /// Closed paths draw Count segments, the last wrapping from the final point back to index 0
        /// through the modulo; open paths draw Count - 1. An empty or single-point open path draws
        /// nothing, because the loop bound is 0 or below.
        /// </summary>
        public void Path (List<Vector3> path, Color color, bool isClosed = true) {
            int iterations = isClosed ? path.Count : path.Count - 1;

            for (int i = 0; i < iterations; i++) {
                int iCurr = i;
                int iNext = (i + 1) % path.Count;
                drawer.Line(path[iCurr], path[iNext], color);
            }
        }
        /// <summary>
        /// Same segment rule as the list overload, applied to an array.
        /// </summary>
        public void Path (Vector3[] path, Color color, bool isClosed = true) {
            int iterations = isClosed ? path.Length : path.Length - 1;

            for (int i = 0; i < iterations; i++) {
                int iCurr = i;
                int iNext = (i + 1) % path.Length;
                drawer.Line(path[iCurr], path[iNext], color);
            }
        }
        public void Shape (List<List<Vector3>> shape, Color color, bool isClosed = true) {
            shape.ForEach(p => {
                Path(p, color, isClosed);
            });
        }
        public void MShape (MShape mShape, Color color) {
            // Draws through this drawer. Dividing a Color by
            // 2 also halves its alpha.
            Path(mShape.boundary, color);
            // Holes go through the Path overload matching their type, so they appear dimmer and
            // more transparent than the boundary.
            mShape.holes.ForEach(h => {
                Path(h, color / 2);
            });
        }

        public void MShapes (List<MShape> mShapes, Color color) {
            mShapes.ForEach(a => this.MShape(a, color));
        }

        public void Triangle (Meshing.TriangleData triData, Color color) {
            Triangle(triData.verticesAsVector3, color);
        }
        /// <summary>
        /// Reads only the first three entries, and throws on shorter arrays.
        /// </summary>
        public void Triangle (Vector3[] triangle, Color color) {
            Triangle(triangle[0], triangle[1], triangle[2], color);
        }
        public void Triangle (Vector3 v0, Vector3 v1, Vector3 v2, Color color) {
            drawer.Line(v0, v1, color);
            drawer.Line(v1, v2, color);
            drawer.Line(v2, v0, color);
        }
        public void Points (IList<Vector3> points, Color color, float size) {
            for (int i = 0; i < points.Count; i++) {
                drawer.Point(points[i], color, size);
            }
        }
        /// <summary>
        /// Each matrix is handed unchanged to the drawer's Point overload.
        /// </summary>
        public void Points (IList<Matrix4x4> points, Color color, float size) {
            for (int i = 0; i < points.Count; i++) {
                drawer.Point(points[i], color, size);
            }
        }
    }
}
