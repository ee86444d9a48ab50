/*
 * Marks a block's footprint and draws it as an XZ gizmo, plus a forward ray 1.2 times its largest
 * dimension.
 */
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
    public class MapBlockBounds : MonoBehaviour
    {
        public Vector3 size = new Vector3(10f, 10f, 10f);

        /// <summary>
        /// The center is raised by half the height so the box rests on the position; a size.y of 10
        /// puts the center 5 above it.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position + Vector3.up * size.y/2f, size);

        void OnDrawGizmos()
        {
            Visualizer.basics(eVisType.Gizmo)
                .BoundsXZ(bounds, Color.yellow._SwitchAlpha(0.75f));
            Visualizer.primitives(eVisType.Gizmo)
                .Ray(transform.position, transform.forward*size._Max()*1.2f, Color.white);
        }
    }
}
