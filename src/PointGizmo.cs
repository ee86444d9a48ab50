/*
 * Draws an editor gizmo point of the chosen color and radius at this object's position.
 */
using UnityEngine;

namespace meldefen
{
    public class PointGizmo : MonoBehaviour
    {
        public Color color = Color.green;
        public float radius = 1f;

        void OnDrawGizmos()
        {
            Visualizer.primitives(eVisType.Gizmo).Point(transform.position, color, radius);
        }
    }
}
