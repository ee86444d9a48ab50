/*
 * Base class for fields shaped by a closed MapClosedPath. Whenever the path's control points
 * change, it recomputes bounds and resamples the outline into a few points, each with an
 * eigenvector perpendicular to the local direction on XZ. A sample outside the outline is zero. A
 * sample inside blends the cached eigenvectors, weighted by distance, and scales the result by a
 * decay that grows with distance from the outline. Subclasses may override GetPath to substitute
 * another outline; every step here reads through it.
 */
using meldefen.Mapping.Markup.MapPaths;
using meldefen.Math3d;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Mapping.Markup.TensorShapes
{
    [ExecuteAlways]
    public abstract class PathVectorFieldBase : VectorFieldBase, IVectorField
    {
        [SerializeField] protected MapClosedPath path;
        /// <summary>
        /// Depth inside the outline at which the decay reaches valueAtCenter.
        /// </summary>
        [SerializeField] protected float decayDist = 100f;

        [SerializeField, HideInInspector] protected List<EigenVector> cachedEigens;
        [SerializeField, HideInInspector] protected List<Vector3> cachedPoints;
        /// <summary>
        /// Set by subclass Init methods. Divides every distance in GetEigenSum.
        /// </summary>
        [SerializeField, HideInInspector] protected float normalizingDist;
        [SerializeField, HideInInspector] protected Bounds cachedBounds;

        public virtual Bounds bounds => cachedBounds;



        protected virtual void OnEnable()
        {
            if (NullChecks.IsNotNull(VectorFieldManager.active))
            {
                VectorFieldManager.active.Register(this);
            }

            // Only a path assigned at enable time gets subscribed.
            if (NullChecks.IsNotNull(path))
            {
                path.ControlPointsChanged += ControlPointsChangedHandler;
            }
        }

        protected virtual void OnDisable()
        {
            if (NullChecks.IsNotNull(VectorFieldManager.active))
            {
                VectorFieldManager.active.Unregister(this);
            }
            if (NullChecks.IsNotNull(path))
            {
                path.ControlPointsChanged -= ControlPointsChangedHandler;
            }
        }

        protected virtual void ControlPointsChangedHandler()
        {
            List<Vector3> boundsPoints = GetPath();
            // Falls back to the path's own bounds when GetPath returns null or an empty list.
            cachedBounds = boundsPoints != null && boundsPoints.Count > 0 ? boundsPoints.GetBounds() : path.bounds;
            CacheEigenVectors();
        }

        protected void CacheEigenVectors()
        {
            // Local-space points, so cachedPoints are local and GetEigenSum converts them with
            // path.toWorldspace.
            List<Vector3> path = GetPath(false);

            // The spacing is a fifth of the outline length, giving roughly five samples. For
            // example, a length of 200 gives a step of 40.
            float estimatedLength = path.GetLength() / 5;
            cachedEigens = new List<EigenVector>();
            cachedPoints = path.GetPointsAlongPath(estimatedLength);

            for (int i = 0; i < cachedPoints.Count; i++)
            {
                // The modulo pairs the last point with the first, closing the loop.
                int next = (i + 1) % cachedPoints.Count;
                Vector3 vecToNext = (cachedPoints[next] - cachedPoints[i])._XZ().normalized;

                // Each eigenvector is the right-hand perpendicular of the direction to the next
                // sample on XZ.
                EigenVector eigen = new EigenVector(vecToNext.NormOrtoRight());
                cachedEigens.Add(eigen);
            }
        }

        protected override EigenVector SampleLocalEigenVector(Vector3 pos)
        {
            List<Vector3> path = GetPath();
            // Uses the world-space outline, so pos is expected in world space.
            if (!path.IsPointInPathXZ(pos))
            {
                return EigenVector.Zero;
            }

            Vector3 posOnPath = PathUtils.GetClosestPoint(pos, path, true);
            // The XZ distance from pos to the closest point on the outline serves as the depth.
            float distance = posOnPath.XZDistTo(pos);

            EigenVector eigen = GetEigenSum(pos);
            // For example, depth 25 with the default decayDist of 100 gives t = 0.25, which scales
            // the vector by 0.25 with the default values.
            return eigen * DistanceDecay(distance, decayDist);
        }

        protected EigenVector GetEigenSum(Vector3 pos)
        {
            EigenVector sum = new EigenVector(Vector3.zero);

            for (int i = 0; i < cachedEigens.Count; i++)
            {
                // Farther sample points get larger weights. For example, a point 70 units away
                // with normalizingDist 35 gets weight 2.
                var dist = pos.XZDistTo(path.toWorldspace(cachedPoints[i])) / normalizingDist;

                sum += cachedEigens[i] * dist;
            }
            // Only the normalized major direction of the weighted sum is kept, so the blend sets
            // direction and the decay sets strength.
            return new EigenVector(sum.normMajor);
        }

        protected override float DistanceT(float distance, float fullDecayDist)
        {
            return Mathf.Clamp01(distance / fullDecayDist);
        }
        protected virtual List<Vector3> GetPath(bool inWorldspace = true)
        {
            return path.GetActualPoints(inWorldspace);
        }
    }
}
