/*
 * Defines a field whose eigenvector points from the sample position toward the object's position
 * on XZ, scaled by how close the point is within `radius`. The component registers with the active
 * VectorFieldManager while enabled. Its gizmo draws the radius circle and samples on three inner
 * rings.
 */
using meldefen.Math3d;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Mapping.Markup.TensorShapes
{
    [ExecuteAlways]
    public class RadialVectorField : VectorFieldBase, IVectorField
    {
        [SerializeField] protected float radius;

        /// <summary>
        /// A cube of side 2 × radius centred on the transform; it includes y.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.one * radius * 2);

        protected virtual void OnEnable()
        {
            if (NullChecks.IsNotNull(VectorFieldManager.active))
            {
                VectorFieldManager.active.Register(this);
            }
        }

        protected virtual void OnDisable()
        {
            if (NullChecks.IsNotNull(VectorFieldManager.active))
            {
                VectorFieldManager.active.Unregister(this);
            }
        }

        public void Init(float radius)
        {
            this.radius = radius;
        }

        protected override EigenVector SampleLocalEigenVector(Vector3 pos)
        {
            // Points toward the centre, and its length is the XZ distance.
            Vector3 vec = transform.position._XZ() - pos._XZ();
            float dist = vec.magnitude;

            // This uses the base DistanceT, 1 - d/radius clamped. With radius 50 and d 20 it gives
            // 0.6. Points at or beyond the radius get valueAtBorder, since there is no bounds
            // test. At the centre, vec is zero, so its normalized value is zero too.
            return new EigenVector(vec.normalized) * DistanceDecay(dist, radius);
        }

        #region Gizmos

        void OnDrawGizmosSelected()
        {
            float sizeMod = gizmoSizeMod;

            Visualizer.primitives(eVisType.Gizmo).Circle(transform.position, boundaryColor, radius);

            List<Vector3> circle = new List<Vector3>();
            // Rings at 95%, 66% and 33% of the radius, with 20 points each, give 60 samples.
            circle.AddRange(Construct.MakeCircleXZ(transform.position, radius * 0.95f, 20));
            circle.AddRange(Construct.MakeCircleXZ(transform.position, radius * 0.66f, 20));
            circle.AddRange(Construct.MakeCircleXZ(transform.position, radius * 0.33f, 20));

            circle.ForEach(p =>
            {
                SampleEigenVector(p).DrawGizmo(p, sizeMod);
            });
        }
        #endregion
    }
}
