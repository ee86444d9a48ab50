/*
 * Defines a scene component that returns one fixed eigenvector for points inside a box centred on
 * its transform, and a zero eigenvector for points outside it. While enabled, it sits in the
 * active VectorFieldManager's list. Its gizmo draws the box and the stored eigenvector at each
 * node of a ten-step grid.
 */
using meldefen.Math3d;
using System;
using UnityEngine;

namespace meldefen.Mapping.Markup.TensorShapes
{
    [ExecuteAlways]
    public class ConstantVectorField : VectorFieldBase, IVectorField
    {
        [SerializeField] protected Vector3 size;
        [SerializeField] protected EigenVector eVector;

        /// <summary>
        /// Rebuilt on every read from the current position and size, so moving the object moves the
        /// box. Bounds takes a full size, so each half-size is size / 2.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, size);

        /// <summary>
        /// Registers only when a manager is active at this moment. The manager clears its list in
        /// its own OnEnable, so the field must be enabled after the manager to stay listed.
        /// </summary>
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

        /// <summary>Set up the basic properties, when spawning it dynamically.</summary>        
        public void Init(Vector3 size, EigenVector eVector)
        {
            this.size = size;
            this.eVector = eVector;
        }

        protected override EigenVector SampleLocalEigenVector(Vector3 pos)
        {
            // The Contains test covers all three axes, so size.y matters as well as x and z.
            if (!bounds.Contains(pos))
            {
                return EigenVector.Zero;
            }
            else
            {
                return eVector;
            }
        }

        #region Gizmos

        void OnDrawGizmosSelected()
        {
            float sizeMod = gizmoSizeMod;

            Visualizer.primitives(eVisType.Gizmo).Box(transform.position, size, boundaryColor);

            // The grid spacing is a tenth of the longest side. For example, a size of (50, 0, 50)
            // gives a step of 5.
            float nodeStep = bounds.size._Max() / 10f;
            RegularGrid grid = new RegularGrid(bounds, nodeStep, nodeStep);

            grid.GetNodesFlat()
                .ForEach(p =>
                {
                    eVector.DrawGizmo(p, sizeMod);
                });


        }
        #endregion
    }
}
