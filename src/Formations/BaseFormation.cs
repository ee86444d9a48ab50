/*
 * Base MonoBehaviour that holds a formation's shared state: its type, width, capacity and one box,
 * line and column shape. Init must run before anything else. It caches the transform, records the
 * starting type so CombatMode can restore it, builds the three shapes, and adds a PathBuffer
 * component. positionAt turns a slot index into a world position. Normally it places the shape
 * chosen by type at the transform. In march mode it samples the path buffer instead. Subclasses
 * supply occupancy, anchors, centre of mass and slack.
 */
using meldefen.Regiments;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Formations
{
    public abstract class BaseFormation : MonoBehaviour
    {
        public eFormationType type;
        /// <summary>
        /// Set from type in Init. MarchMode overwrites type with SmartColumn, and CombatMode
        /// restores this value.
        /// </summary>
        protected eFormationType originalFormation;

        public float width;
        public bool transformRotation;
        public NavSampler navSampler;
        public int capacity;
        public PathBuffer pathBuffer;

        protected Transform tr;
        BoxFormation box;
        LineFormation line;
        ColumnFormation column;

        public abstract List<Vector3> GetOccupiedPositions();

        public abstract Vector3 centerOfMass { get; }

        public abstract bool IsEmpty();

        public abstract bool IsFull();

        public abstract Anchor ClaimAnchor(IAnchorLinkable unit);

        public abstract void ReleaseAnchor(Anchor anchor);

        public abstract float maxSlack { get; }

        public virtual void Init(int capacity)
        {
            tr = transform;
            originalFormation = type;

            navSampler = new NavSampler(width, false);

            this.capacity = capacity;
            MakeFormations();

            pathBuffer = gameObject.AddComponent<PathBuffer>();
        }

        public virtual void MarchMode()
        {
            // This is set before UpdateFormation so the column points seeded into the path buffer
            // follow the transform's rotation.
            transformRotation = true;

            var formationShape = FormationShapeForType(eFormationType.Column);
            UpdateFormation(formationShape);

            var path = new List<Vector3>();
            for (int i = 0; i < capacity; i++)
            {
                path.Add(formationShape.GetPoint(i).position);
            }

            // The type switches only after the column points are read, so positionAt now takes the
            // path-buffer branch.
            type = eFormationType.SmartColumn;
            pathBuffer.InitBuffer(path, capacity, tr);
        }

        public virtual void CombatMode()
        {
            transformRotation = false;

            type = originalFormation;
            pathBuffer.Stop();
        }

        protected virtual void Update()
        {
        }

        protected virtual void OnDrawGizmos()
        {
            Visualizer.primitives(eVisType.Gizmo).Circle(tr.position, Color.green/2f + Color.yellow/2f, width);
        }

        public virtual Vector3 positionAt(int index)
        {
            if (type == eFormationType.SmartColumn)
            {
                // The buffer index grows by 0.33 × width per slot; with width 30, slots 0, 1 and 2
                // read at 0, 9.9 and 19.8. The result is treated as local to the transform and
                // converted to world space.
                var ownPos = pathBuffer[index * 0.33f * width];
                return tr.TransformPoint(ownPos);
            }
            else
            {
                var formShape = FormationShapeForType(type);
                // The shape is placed at the transform's current pose on every call, so the
                // returned positions follow the object as it moves.
                UpdateFormation(formShape);

                var formPoint = formShape.GetPoint(index);

                return formPoint.position;
            }
        }

        protected void MakeFormations()
        {
            box = new BoxFormation(capacity);
            line = new LineFormation(capacity);
            column = new ColumnFormation(capacity);
        }

        /// <summary>
        /// The scale is lossyScale times width, so unit-space shape points of about ±0.5 span the
        /// formation's width. Rotation applies only when transformRotation is set.
        /// </summary>
        protected void UpdateFormation(IFormationShape formationShape)
        {
            formationShape.SetFormationOrigin(
               tr.position,
               transformRotation ? tr.rotation : Quaternion.identity,
               tr.lossyScale * width
           );
        }

        protected IFormationShape FormationShapeForType(eFormationType type)
        {
            switch (type)
            {
                case eFormationType.Box:
                    return box;
                case eFormationType.Line:
                    return line;
                case eFormationType.Column:
                    return column;
                // Any other type, SmartColumn included, falls back to the box shape.
                default:
                    return box;
            }
        }
    }
}
