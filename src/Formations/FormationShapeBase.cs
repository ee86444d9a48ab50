/*
 * Base for shapes that lay out slots in a unit-sized local space through GetBasePoint and map them
 * into the world through a TRS matrix. GetPoint without a matrix uses the matrix last built by
 * SetFormationOrigin, so that must be called first to get placed positions. The overload that
 * takes a matrix bypasses the stored placement. The list helpers and Visualize are all built on
 * GetPoint.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Formations
{
    public abstract class FormationShapeBase
    {
        public int capacity { get; protected set; }
        protected Vector3 formationOrigin;
        protected Quaternion formationRotation;
        protected Vector3 formationScale;
        /// <summary>
        /// Rebuilt only inside SetFormationOrigin. Changing the origin, rotation or scale fields
        /// directly does not update it.
        /// </summary>
        protected Matrix4x4 formationMatrix;
        public Quaternion rotation => formationRotation;

        public virtual List<FormationPoint> GetFormPoints(int count)
        {
            var points = new List<FormationPoint>();

            for (int i = 0; i < count; i++)
            {
                var point = GetPoint(i);
                points.Add(point);
            }

            return points;
        }

        public virtual List<Vector3> GetVector3s(int count)
        {
            var points = new List<Vector3>();

            for (int i = 0; i < count; i++)
            {
                var point = GetPoint(i);
                points.Add(point.position);
            }

            return points;
        }

        public virtual FormationPoint GetPoint(int index)
        {
            return GetPoint(index, this.formationMatrix);
        }

        public virtual FormationPoint GetPoint(int index, Matrix4x4 customMatrix)
        {
            // Negative indices are rejected here, so subclasses' division and modulo never see
            // them. Indices at or above capacity are not rejected here, and what they yield
            // depends on the subclass.
            if (index < 0)
                throw new System.Exception("Negative formation indices are not supported");
            var basePoint = GetBasePoint(index);
            return TransformPoint(basePoint, customMatrix);
        }

        /// <summary>
        /// These shorter overloads default to identity rotation and unit scale.
        /// </summary>
        public virtual void SetFormationOrigin(Vector3 position)
        {
            SetFormationOrigin(position, Quaternion.identity, Vector3.one);
        }


        public virtual void SetFormationOrigin(Vector3 position, Quaternion rotation)
        {
            SetFormationOrigin(position, rotation, Vector3.one);
        }


        public virtual void SetFormationOrigin(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            formationOrigin = position;
            formationRotation = rotation;
            formationScale = scale;

            formationMatrix = Matrix4x4.TRS(formationOrigin, formationRotation, formationScale);
        }

        protected virtual FormationPoint TransformPoint(FormationPoint point)
        {
            return TransformPoint(point, formationMatrix);
        }

        protected virtual FormationPoint TransformPoint(FormationPoint point, Matrix4x4 matrix)
        {
            // MultiplyPoint3x4 applies translation, rotation and scale. With the origin at (10, 0,
            // 0) and scale 20, the base point (0.5, 0, 0) becomes (20, 0, 0). The forward vector
            // goes through MultiplyVector, which ignores translation, before it is turned back
            // into a rotation.
            var rotatedVector = matrix.MultiplyPoint3x4(point.position);
            var rotatedQuat = WPUtils.LookRotation(matrix.MultiplyVector(point.forward));
            return new FormationPoint(rotatedVector, rotatedQuat);
        }

        protected abstract FormationPoint GetBasePoint(int index);

        public virtual void Visualize(eVisType visType)
        {
            for (int i = 0; i < capacity; i++)
            {
                var point = GetPoint(i);
                Visualizer.primitives(visType).Circle(point.position, Color.green, 4f);
                GizmoText.DrawText(i.ToString(), point.position, Color.green);
            }
        }
    }
}
