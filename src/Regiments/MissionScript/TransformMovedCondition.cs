/*
 * Reports met once a transform has moved at least a set distance along any enabled axis since the
 * condition was activated.
 */
using System;
using UnityEngine;

namespace meldefen.Regiments.MissionScript
{
    public class TransformMovedCondition : MBCondition, ICondition
    {
        Transform transform;

        Vector3 initPosition;
        Vector3 delta;

        /// <summary>
        /// A single float argument selects this constructor, which applies the same threshold to
        /// all three axes.
        /// </summary>
        public TransformMovedCondition(Transform transform, float delta = 1)
            : this(transform, delta, delta, delta) { }

        public TransformMovedCondition(Transform transform, 
            float deltaX = -1, float deltaY = -1, float deltaZ = -1)
            : base(null)
        {
            this.transform = transform;
            delta = new Vector3(deltaX, deltaY, deltaZ);

            conditionCheck = new Func<bool>(IsTransformMoved);
        }

        public override void Activate()
        {
            base.Activate();
            initPosition = transform.position;
        }

        bool IsTransformMoved()
        {
            var moveX = Mathf.Abs(transform.position.x - initPosition.x);
            var moveY = Mathf.Abs(transform.position.y - initPosition.y);
            var moveZ = Mathf.Abs(transform.position.z - initPosition.z);

            // A delta of -1 disables that axis. With delta (2, -1, -1), a move of 3 along y never
            // counts, but a move of 2 along x does.
            var xMoved = delta.x != -1 && moveX >= delta.x;
            var yMoved = delta.y != -1 && moveY >= delta.y;
            var zMoved = delta.z != -1 && moveZ >= delta.z;

            return xMoved || yMoved || zMoved;
        }
    }
}
