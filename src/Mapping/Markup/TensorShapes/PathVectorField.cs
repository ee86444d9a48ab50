/*
 * Shapes a field by the closed path's own control points. Init builds the MapClosedPath from a
 * point list, sets the decay values and runs the change handler to fill the bounds and eigenvector
 * caches. It then sets the distance scale that the base class uses when blending eigenvectors. The
 * gizmo draws samples at grid nodes inside the path.
 */
using meldefen.Math3d;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Mapping.Markup.TensorShapes
{
    [ExecuteAlways]
    public class PathVectorField : PathVectorFieldBase, IVectorField
    {
        public virtual void Init(List<Vector3> path, float decayDist, float valueAtCenter = 1f, float valueAtBorder = 0f)
        {
            Markup.MapPaths.MapPathMaker pathMaker = new Markup.MapPaths.MapPathMaker(5, Markup.MapPaths.eInterpolation.None);
            pathMaker.TryMakePath(path, out this.path, transform);

            this.decayDist = decayDist;
            this.valueAtBorder = valueAtBorder;
            this.valueAtCenter = valueAtCenter;

            // Fills cachedBounds, cachedPoints and cachedEigens. Without these, the gizmo grid and
            // GetEigenSum have nothing to read.
            ControlPointsChangedHandler();

            Vector3 centerOfMass = GetPath(true).GetCenterOfMass();
            // Here `path` is the List parameter. For example, a square whose corners lie 25 units
            // from the centroid on each axis gives √(25² + 25²) ≈ 35.36.
            normalizingDist = path.Max(p => p.XZDistTo(centerOfMass));
        }

        #region Gizmos

        protected virtual void OnDrawGizmosSelected()
        {
            float sizeMod = gizmoSizeMod;

            // The grid spacing comes from cachedBounds, so it is a tenth of the path's largest
            // bounding side.
            float nodeStep = bounds.size._Max() / 10f;
            RegularGrid grid = new RegularGrid(bounds, nodeStep, nodeStep);

            Filter.FilterPoints(grid.GetNodesFlat(), GetPath(true), Filter.eFiltrationType.KeepIn)
                .ForEach(p =>
                {
                    SampleEigenVector(p).DrawGizmo(p, sizeMod);
                });
        }
        #endregion
    }
}
