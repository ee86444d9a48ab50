/*
 * Editor debug component that samples the navmesh at its own position and shows the result as
 * gizmos while it is selected. Both sampling methods write into navHit, which OnDrawGizmosSelected
 * reads to draw a green circle at the hit, while the object's own position is always drawn as a
 * dimmer point.
 */
using UnityEngine;
using UnityEngine.AI;


namespace meldefen.Regiments.Navigation
{
    public class UNavDebugger : MonoBehaviour
    {
        public eMoveNavType navType;
        public float searchRadius = 15;

        NavMeshHit navHit;
        void SampleNavDirectly()
        {
            
            // Uses the same area mask the pathfinder uses for this navType, but none of its
            // clamping or edge-based fallbacks.
            int areaMask = UNavPathfinder.GetAreaMask(navType);
            if (NavMesh.SamplePosition(transform.position, out navHit, searchRadius, areaMask))
            {
                Debug.Log("Nav Sample Success at " + transform.position);
            }
            else
            {
                Debug.Log("Nav Sample Fail at "+transform.position);
            }
        }

        void SampleNavByPathfinder()
        {
            var up = new UNavPathfinder();
            up.SetNavType(navType);
            // Goes through the pathfinder's bounds clamping and edge fallbacks, so it can succeed
            // where the direct sample fails.
            if (up.TrySamplePositionExhaustingly(transform.position, out navHit))
            {
                Debug.Log("Nav Sample Success at " + transform.position);
            }
            else
            {
                Debug.Log("Nav Sample Fail at " + transform.position);
            }
        }

        private void OnDrawGizmosSelected()
        {
            if(navHit.hit)
            {
                Visualizer.primitives(eVisType.Gizmo).Circle(navHit.position, Color.green, 12);
            }
            Visualizer.primitives(eVisType.Gizmo).Point(transform.position, Color.green / 2, 10);
        }
    }
}
