/*
 * Runs the path field on an outline offset from the control path by `offset`, instead of on the
 * control points themselves. Each control-point change recomputes that outline through ShapeOffset
 * and caches it in local and world space. The GetPath override then hands the cached outline to
 * the base class, so bounds, cached eigenvectors, the inside test and the edge distance all follow
 * the offset shape. In Init, `path` must be built before the handler runs, and the handler must
 * run before GetPath is read.
 */
using meldefen.Math3d;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Mapping.Markup.TensorShapes
{
    [ExecuteAlways]
    public class OffsetPathVectorField : PathVectorFieldBase, IVectorField
    {
        [SerializeField] protected float offset = 20f;

        [SerializeField, HideInInspector] protected List<Vector3> cachedOffsetPath;
        [SerializeField, HideInInspector] protected List<Vector3> cachedWorldOffsetPath;

        public virtual void Init(List<Vector3> path, float offset, float decayDist, float valueAtCenter = 1f, float valueAtBorder = 0f)
        {
            Markup.MapPaths.MapPathMaker pathMaker = new Markup.MapPaths.MapPathMaker(5, Markup.MapPaths.eInterpolation.None);
            // The path maker turns the raw point list into the MapClosedPath stored in the `path`
            // field, relative to this transform.
            pathMaker.TryMakePath(path, out this.path, transform);

            this.offset = offset;
            this.decayDist = decayDist;
            this.valueAtBorder = valueAtBorder;
            this.valueAtCenter = valueAtCenter;

            // This fills both offset caches and then the base caches. GetPath(true) on the next
            // line returns the world cache, which stays unset until this call has run.
            ControlPointsChangedHandler();

            Vector3 centerOfMass = GetPath(true).GetCenterOfMass();
            // Here `path` is the List parameter, not the field. The distance is therefore the
            // largest XZ distance from the input points as given to the centroid of the world
            // offset outline.
            normalizingDist = path.Max(p => p.XZDistTo(centerOfMass));
        }

        /// <summary>
        /// Returns whichever cache was last filled by the handler. Neither cache is set before the
        /// handler first runs.
        /// </summary>
        protected override List<Vector3> GetPath(bool inWorldspace = true)
        {
            if (!inWorldspace)
            {
                return cachedOffsetPath;
            }
            return cachedWorldOffsetPath;
        }


        protected override void ControlPointsChangedHandler()
        {
            ShapeOffset offsetter = new ShapeOffset(offset);
            // The outline is built from the local-space control points, treated as one closed
            // polygon.
            offsetter.AddPath(path.GetActualPoints(false), ShapeOffset.eAddType.ClosedPath);
            offsetter.Execute();

            // Only the first closed result is kept, so at least one must exist. Any further
            // polygons the offset yields are ignored.
            cachedOffsetPath = offsetter.results_ClosedPaths[0].points;
            cachedWorldOffsetPath = cachedOffsetPath.Select(p => path.toWorldspace(p)).ToList();

            // Called last because the base handler reads GetPath for the bounds and eigenvectors,
            // which needs the new caches.
            base.ControlPointsChangedHandler();
        }


        #region Gizmos
        protected virtual void OnDrawGizmosSelected()
        {
            float sizeMod = gizmoSizeMod;

            Visualizer.basics(eVisType.Gizmo).Path(GetPath(true), boundaryColor / 2f, true);

            float nodeStep = bounds.size._Max() / 10f;
            RegularGrid grid = new RegularGrid(bounds, nodeStep, nodeStep);

            // Only grid nodes that fall inside the world offset outline get an arrow.
            Filter.FilterPoints(grid.GetNodesFlat(), GetPath(true), Filter.eFiltrationType.KeepIn)
                .ForEach(p =>
                {
                    SampleEigenVector(p).DrawGizmo(p, sizeMod);
                });
        }
        #endregion
    }
}
