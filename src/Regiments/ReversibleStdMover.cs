/*
 * StandardMover that can drive in reverse. In Reverse mode the direction to the target is negated,
 * so the rotation derived from it faces away from the target, and allowedMaxSpeed is scaled by
 * GLOBALS.REVERSE_SPEED_MULT.
 */
using UnityEngine;

namespace meldefen.Regiments
{   
    public class ReversibleStdMover : StandardMover
    {
        public enum eMoveMode
        {
            Direct,
            Reverse
        }

        public eMoveMode moveMode;
        /// <summary>
        /// These keep the direction and rotation toward the actual target, whichever way the mover
        /// faces.
        /// </summary>
        public Vector3 trueDirToMoveTarget;
        public Quaternion trueRotToMoveTarget;
        public override float allowedMaxSpeed
        {
            get
            {
                return base.allowedMaxSpeed * (moveMode == eMoveMode.Reverse ? GLOBALS.REVERSE_SPEED_MULT : 1f);
            }
        }

        public ReversibleStdMover(float maxSpeed, float turnRate) : base(maxSpeed, turnRate)
        {
            moveMode = eMoveMode.Direct;
        }

        public virtual void SetUseReverse(bool state)
        {
            moveMode = state? eMoveMode.Reverse : eMoveMode.Direct;
        }

        protected override Vector3 GetDirectionToMoveTarget()
        {
            Vector3 baseDir = base.GetDirectionToMoveTarget();
            if (moveMode != eMoveMode.Reverse)
            {
                return baseDir;
            }
            return -baseDir;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            trueDirToMoveTarget = base.GetDirectionToMoveTarget();
            // base.GetDirectionToMoveTarget skips the reverse negation. In FinalRotation with a
            // target rotation, the base rotation method is used instead.
            trueRotToMoveTarget = state == eMoveState.FinalRotation && moveTarget.hasRot ? base.GetRotationToMoveTarget() : trueDirToMoveTarget.LookRotation()._Y();
        }
    }
}
