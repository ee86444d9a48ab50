using System.Collections.Generic;

using UnityEngine;

using meldefen.Math3d;
using meldefen.Mapping.Markup.MapPaths;

namespace meldefen.Mapping.Markup.Stamp
{
    /// <summary>
    /// Stamp defined by a closed map path on the same object. Inner points are drawn from a grid
    /// clipped to that path.
    /// </summary>
    public class MapPathStamp : MonoBehaviour, IMapStamp
    {
        /// <summary>
        /// Grid steps are in world units along X and Z. specScatter is the jitter applied to the
        /// extra random points.
        /// </summary>
        public float xStepSize = 100,
                     zStepSize = 100,
                     specScatter = 50;

        MapClosedPath mapPath
        {
            get { return GetComponent<MapClosedPath>(); }
        }

        bool isMapShapeAbsent { get { return mapPath == null; } }

        public List<Vector3> GetBoundary()
        {
            return mapPath.GetActualPoints(true);
        }

        public MShape GetAShape()
        {
            return new MShape(GetBoundary());
        }

        public Bounds GetBounds()
        {
            return mapPath.bounds;
        }

        /// <summary>
        /// Returns every grid point inside the shape, plus count more jittered copies of random
        /// grid points. The result size is grid count plus count, or 0 for an empty grid.
        /// </summary>
        public List<Vector3> GetInnerPoints(int count)
        {
            List<Vector3> innerPoints = GetGridPoints();
            int gridCount = innerPoints.Count;

            for (var i = 0; gridCount > 0 && i < count; i++)
            {
                // The upper bound of int Range is exclusive, so every grid point can be picked.
                // An empty grid adds no extra points.
                int id = UnityEngine.Random.Range(0, gridCount);
                Vector3 point = innerPoints[id];

                point = WPUtils.RandomizePosition(point, this.specScatter, this.specScatter);
                innerPoints.Add(point);
            }
            return innerPoints;
        }

        private void OnDrawGizmosSelected()
        {

            List<Vector3> pts = GetGridPoints();
            for (int i = 0; i < pts.Count; i++)
            {
                Visualizer.primitives(eVisType.Gizmo).Point(pts[i], Color.green, 5f);
            }
        }

        public float GetSurfaceArea()
        {
            return Queries.GetSurfaceArea(GetBoundary());
        }

        /// <summary>
        /// Grid nodes over the bounding box, kept only where they fall inside the path outline.
        /// </summary>
        protected List<Vector3> GetGridPoints()
        {
            RegularGrid grid = new RegularGrid(GetBounds(), xStepSize, zStepSize);
            return meldefen.Math3d.Filter.FilterPoints(grid.GetNodesFlat(), mapPath.GetActualPoints(true), meldefen.Math3d.Filter.eFiltrationType.KeepIn);
        }
    }
}
