/*
 * Stamp shaped as a circle of radius around the object's position. Its boundary comes from
 * MakeCircleXZ with a count of 8 and feeds both the shape and the area. Its bounds are a box 2 *
 * radius wide on X and Z and 1 high, and its inner points are random samples in the circle.
 */
using UnityEngine;

using System.Collections.Generic;

using meldefen.Math3d;

namespace meldefen.Mapping.Markup.Stamp
{
    public class RadialStamp : MonoBehaviour, IMapStamp
    {
        public float radius = 500;

        public List<Vector3> GetBoundary()
        {
            return Construct.MakeCircleXZ(this.transform.position, this.radius, 8);
        }

        public MShape GetAShape()
        {
            return new MShape(GetBoundary());
        }

        public Bounds GetBounds()
        {
            return new Bounds(this.transform.position, new Vector3(this.radius * 2, 1, this.radius * 2));
        }

        public List<Vector3> GetInnerPoints(int count)
        {
            return WPUtils.GetRandomPointsInCircleXZ(transform.position._XZ(), this.radius, count);
        }

        public float GetSurfaceArea()
        {
            // The area is measured on the boundary polygon, not on the true circle.
            return Queries.GetSurfaceArea(GetBoundary());
        }

        private void OnDrawGizmosSelected()
            => Visualizer.primitives(eVisType.Gizmo).Circle(this.transform.position, new Color(0.8f, 0.1f, 0.8f, 1f), this.radius);
    }
}
