/*
 * Polygon made of a closed outer path and optional closed hole paths, plus a bounding box, an
 * interior point and a centre of mass computed when the boundary is set. Every constructor goes
 * through SetBoundary, which rejects open or invalid paths and resets holes to an empty list, so
 * holes must be attached afterwards. The extension class adds queries over the whole shape: all
 * paths and segments, grid points inside it, the nearest point on any outline, containment that
 * excludes holes, and area with holes subtracted.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Math3d;
using UnityEngine;
namespace meldefen
{
    [System.Serializable]
    public class MShape
    {
        public MPath boundaryPath;
        public List<MPath> holes;
        public List<Vector3> boundary => boundaryPath.points;
        public bool hasHoles => holes != null && holes.Count > 0;

        public Bounds bounds;
        public Vector3 insidePoint;
        public Vector3 centerOfMass;
        public MShape(MPath boundaryPath)
        {
            SetBoundary(boundaryPath);
        }

        /// <summary>
        /// Chains to the boundary constructor first. Its SetBoundary leaves holes empty and
        /// computes insidePoint from the boundary alone; the given list then replaces that empty
        /// list as is.
        /// </summary>
        public MShape(MPath boundary, List<MPath> holes) : this(boundary)
        {
            this.holes = holes;
        }
        
        /// <summary>
        /// An open point list is closed with Loop before validation, so callers may pass an outline
        /// that does not repeat its first point.
        /// </summary>
        public MShape(List<Vector3> boundary)
        {
            MPath tempPath = new MPath(boundary, false);
            if (!tempPath.isClosed)
                tempPath.Loop();
            
            SetBoundary(tempPath);
        }

        /// <summary>
        /// Each path of the source gets a new point list via ToList. SetBoundary must run first
        /// because it creates the holes list that the loop fills.
        /// </summary>
        public MShape(MShape shape)
        {
            var tempPath = new MPath(shape.boundary.ToList(), false);
            SetBoundary(tempPath);
            foreach (var hole in shape.holes)
            {
                holes.Add(new MPath(hole.points.ToList(), false));
            }
        }

        /// <summary>
        /// The derived fields are recalculated only here. Assigning boundaryPath directly later
        /// leaves bounds, insidePoint and centerOfMass as they were.
        /// </summary>
        private void SetBoundary(MPath boundaryPath)
        {
            if (!boundaryPath.isClosed)
                throw new UnityException("AutoShape exception: Open Path as Boundary");

            if (!boundaryPath.isValid)
                throw new UnityException("AutoShape exception: Invalid Boundary");

            this.boundaryPath = boundaryPath;
            this.bounds = Queries.GetBounds(this.boundary);
            this.holes = new List<MPath>();

            // Runs after holes has been reset, so GetInsidePoints takes its no-holes branch. It
            // throws if no point can be found inside the boundary.
            insidePoint = this.GetInsidePoint();
            centerOfMass = Queries.GetCenterOfMass(boundary);
        }
    }

    public static class MShapeExtensions
    {
        /// <summary>
        /// Boundary first, then the holes in their stored order.
        /// </summary>
        public static List<MPath> GetPaths(this MShape mShape)
        {
            List<MPath> paths = new List<MPath>();
            paths.Add(mShape.boundaryPath);
            paths.AddRange(mShape.holes);
            return paths;
        }
        public static List<MSegment> GetSegments(this MShape mShape)
        {
            return mShape.GetPaths()
                .Select(p => p.GetSegments())
                .ToFlatList();
        
        }
        
        /// <summary>
        /// Lays a regular grid over the bounding box with the given X and Z steps, then keeps only
        /// the nodes inside the shape.
        /// </summary>
        public static List<Vector3> GenerateRegularPoints(this MShape mShape, float xStep, float zStep)
        {
            RegularGrid grid = new RegularGrid(mShape.bounds, xStep, zStep);
            List<Vector3> gridPoints = Filter.FilterPoints(grid.GetNodesFlat(), mShape,
                Filter.eFiltrationType.KeepIn);
            return gridPoints;
        }
        
        /// <summary>
        /// Checks the boundary, then each hole. The strict &lt; keeps the earlier candidate on a
        /// tie, so the boundary wins over an equally close hole.
        /// </summary>
        public static Vector3 GetClosestPoint(this MShape mShape, Vector3 point)
        {
            var cPoint = PathUtils.GetClosestPoint(point, mShape.boundary);
            float mDist = point.DistTo(cPoint);
            for (int i = 0; i < mShape.holes.Count; i++)
            {
                Vector3 tempPoint = PathUtils.GetClosestPoint(point, mShape.holes[i].points);
                var holeDist = point.DistTo(tempPoint);
                if (holeDist < mDist)
                {
                    cPoint = tempPoint;
                    mDist = holeDist;
                }
            }
            return cPoint;
        }
        
        public static float GetXZDistanceTo(this MShape mShape, Vector3 point)
        {
            return Queries.DistancePointToMShape(mShape, point._XZ());
        }
        
        public static Vector3 GetInsidePoint(this MShape mShape)
        {
            return MShapeUtil.GetInsidePoints(mShape, 1)[0];
        }
        
        public static bool ContainsPoint(this MShape mShape, Vector3 point)
        {
            //inside boundary
            if (!Checks.IsPointInPathXZ(mShape.boundary, point))
                return false;
            
            //outside holes
            for (int i = 0; i < mShape.holes.Count; i++)
            {
                // A point inside any hole is outside the shape, even though it passed the boundary
                // test.
                if (Checks.IsPointInPath(mShape.holes[i], point))
                    return false;
            }
            
            return true;
        }

        /// <summary>
        /// Hole areas are subtracted from the outer area: a 10×10 square with a 2×2 hole gives 100
        /// − 4 = 96.
        /// </summary>
        public static float GetSurfaceArea(this MShape subject)
        {
            float area = Queries.GetSurfaceArea(subject.boundary);
            for (int i = 0; i < subject.holes.Count; i++)
            {
                area -= Queries.GetSurfaceArea(subject.holes[i].points);
            }
            return area;
        }

    }
}
