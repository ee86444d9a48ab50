/*
 * Base class for MonoBehaviours that own GPMapPoint children. It creates points parented to its
 * own transform and draws gizmo circles, crosses and lines for them through Visualizer. Each
 * drawing helper that takes a point passes that point's world position and radius on to the
 * matching Vector3 overload.
 */
using UnityEngine;

namespace meldefen.Mapping.GPPoints
{
    public abstract class AbstractPointArray<T> : MonoBehaviour where T:GPMapPoint
    {
        /// <summary>
        /// Uses radius 20 and white, and parents the new point under this component's transform.
        /// </summary>
        protected virtual GPMapPoint MakeGPMapPoint(Vector3 pos)
        {
            return GPMapPoint.MakeMapPoint(pos, 20, Color.white, transform);
        }
        protected virtual GPMapPoint MakeGPMapPoint(Vector3 pos, float radius, Color color)
        {
            return GPMapPoint.MakeMapPoint(pos, radius, color, transform);
        }

        protected virtual void VisualizeAsCircle(T point, Color color)
        {
            VisualizeAsCircle(point.worldPos, color, point.radius);
        }

        protected virtual void VisualizeAsCross(T point, Color color)
        {
            VisualizeAsCross(point.worldPos, color, point.radius);
        }

        protected virtual void VisualizeConnection(T posA, T posB, Color color)
        {
            VisualizeConnection(posA.worldPos, posB.worldPos, color);
        }

        /// <summary>
        /// Circles, crosses and connections are all lifted one unit above the point, so a line
        /// drawn between two points meets their markers at the same height.
        /// </summary>
        protected virtual void VisualizeAsCircle(Vector3 position, Color color, float radius = 10)
        {
            Visualizer.primitives(eVisType.Gizmo)
                .Circle(position + Vector3.up * 1, color, radius);
        }

        protected virtual void VisualizeAsCross(Vector3 position, Color color, float radius = 10)
        {
            Visualizer.primitives(eVisType.Gizmo)
                .Point(position + Vector3.up * 1, color, radius);
        }

        protected virtual void VisualizeConnection(Vector3 posA, Vector3 posB, Color color)
        {
            Visualizer.primitives(eVisType.Gizmo)
                .Line(posA + Vector3.up * 1, posB + Vector3.up * 1, color);
        }
        protected bool CheckSelection()
        {
            return false;
        }
        protected bool IsThisSelected()
        {
            return false;
        }
    }
}
