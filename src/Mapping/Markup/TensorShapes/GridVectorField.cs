/*
 * Scales the constant box field by how deep a point lies inside the box on the XZ plane. The
 * strength goes from valueAtBorder at the edge to valueAtCenter at a depth equal to the smaller
 * horizontal half-size. The inward-growing DistanceT override is what makes depth, rather than
 * distance from a centre, drive the decay.
 */
using meldefen.Math3d;
using UnityEngine;

namespace meldefen.Mapping.Markup.TensorShapes
{
    [ExecuteAlways]
    public class GridVectorField : ConstantVectorField, IVectorField
    {
        protected override EigenVector SampleLocalEigenVector(Vector3 pos)
        {
            float dist = GetDistance(pos);
            // The full decay depth is the smaller of the x and z half-sizes. For example, a size
            // of (50, 0, 80) gives 25.
            float min = Mathf.Min(bounds.extents.x, bounds.extents.z);

            return eVector * DistanceDecay(dist, min);
        }

        protected float GetDistance(Vector3 pos)
        {
            // The distance is measured on the XZ projection of pos.
            float distToBounds = Queries.DistancePointBounds(bounds, pos._XZ());

            // Any positive result is set to 0 and a negative one is replaced by its magnitude, so
            // the returned depth is never negative.
            if (distToBounds > 0f)
            {
                distToBounds = 0f;
            }
            distToBounds = Mathf.Abs(distToBounds);

            return distToBounds;
        }

        protected override float DistanceT(float distance, float fullDecayDist)
        {
            // Grows with depth, unlike the base version. With depth 10, min 25 and the default
            // values this gives t = 0.4, and the Lerp from 0 to 1 returns 0.4.
            return Mathf.Clamp01(distance / fullDecayDist);
        }


        #region Gizmos
        void OnDrawGizmosSelected()
        {
            float sizeMod = gizmoSizeMod;

            Visualizer.primitives(eVisType.Gizmo).Box(transform.position, size, boundaryColor);

            float nodeStep = bounds.size._Max() / 10f;
            RegularGrid grid = new RegularGrid(bounds, nodeStep, nodeStep);

            grid.GetNodesFlat()
                .ForEach(p =>
                {
                    // Unlike the parent's gizmo, this draws the sampled and world-transformed
                    // vector, so the decay is visible.
                    SampleEigenVector(p).DrawGizmo(p, sizeMod);
                });
        }
        #endregion
    }
}
