/*
 * Draws a green gizmo circle around the object for every radius in ranges, either always or only
 * while the object is selected.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.DebugVisualization
{
    public class GizmoRanges : MonoBehaviour
    {
        public List<float> ranges = new List<float>() { 100f, 500f };
        public bool drawOnlyWhenSelected;

        private void OnDrawGizmosSelected()
        {
            // Unity calls OnDrawGizmosSelected only for selected objects. The flag makes exactly
            // one of the two callbacks draw, so the circles are not drawn twice.
            if (drawOnlyWhenSelected)
            {
                this.Draw();
            }
        }

        private void OnDrawGizmos()
        {
            if (!drawOnlyWhenSelected)
            {
                this.Draw();
            }
        }

        private void Draw()
        {
            for (int i = 0; i < ranges.Count; i++)
            {
                float r = ranges[i];
                Visualizer.primitives(eVisType.Gizmo).Circle(transform.position, Color.green, r);
            }
        }
    }

}
