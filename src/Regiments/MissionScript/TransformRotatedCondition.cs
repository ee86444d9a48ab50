/*
 * Reports met once a transform's rotation differs by at least delta degrees from the rotation
 * captured when the condition was activated.
 */
using System;
using UnityEngine;

namespace meldefen.Regiments.MissionScript
{
    public class TransformRotatedCondition : MBCondition, ICondition
    {
        Transform transform;

        Quaternion initRot;
        float delta;

        public TransformRotatedCondition(Transform transform,
            float delta = 1)
            : base(null)
        {
            this.transform = transform;
            this.delta = delta; 

            conditionCheck = new Func<bool>(IsTransformRotated);
        }

        public override void Activate()
        {
            base.Activate();
            initRot = transform.rotation;
        }

        bool IsTransformRotated()
        {
            // Quaternion.Angle never exceeds 180, so a delta above 180 is never met.
            return Quaternion.Angle(transform.rotation, initRot) >= delta;
        }
    }
}
