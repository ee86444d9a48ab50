/*
 * Moves a squad by steering its velocity. Each hook of the move state machine runs MoveStep, which
 * accelerates along the direction to the move target or, once hasArrived is true, brakes toward
 * zero. OnUpdate then moves position by that velocity and turns toward the target. SetUseReverse
 * is ignored, and since hasRotatedAtEnd is always true, no final turn is waited for.
 */
using UnityEngine;
using meldefen.Regiments.Units.Rigging;

namespace meldefen.Regiments
{
    public class SquadMover : ReversibleStdMover
    {
        public float accelRate { get; protected set; }
        public float decelRate { get; protected set; }
        public float decelRate_abs { get { return Mathf.Abs(decelRate); } }

        public SquadMover(UnitMovementRig moveRig) : base(moveRig.maxSpeed, moveRig.turnRate)
        {
            accelRate = moveRig.accelRate;
            decelRate = moveRig.decelRate;
        }

        public override void SetUseReverse(bool state) { }

        /// <summary>
        /// Position is advanced only here, because the hooks below change velocity and nothing
        /// else.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();
            actualSpeed = velocity.magnitude;
            position += velocity * Time.deltaTime;
            rotation = Quaternion.RotateTowards(rotation, rotToMoveTarget, Time.deltaTime * maxTurnRate);
        }

        public override bool hasRotatedAtEnd { get { return true; } }
        /// <summary>
        /// Gives the stopping distance from full speed, speed squared over twice the deceleration:
        /// maxSpeed 10 and decelRate -5 give 10.
        /// </summary>
        public override float brakingDistance { get { return (Mathf.Pow(maxSpeed, 2) / 2) / decelRate_abs; } }

        protected virtual bool wantsToDecelerate
        {
            get
            {
                return hasArrived;
            }
        }

        protected override void IdleUpdate()
        {
            MoveStep();
        }

        protected override void MovingUpdate()
        {
            MoveStep();
        }
        protected override void FinalRotationUpdate()
        {
            MoveStep();
        }

        protected void MoveStep()
        {
            if (wantsToDecelerate)
            {
                velocity = Vector3.MoveTowards(velocity, Vector3.zero, decelRate_abs * Time.deltaTime);
            }
            else
            {
                Vector3 unitDirToMoveTarget = dirToMoveTarget.normalized;
                // Sideways velocity is not removed, so a change of direction bends the path rather
                // than turning on the spot.
                velocity += unitDirToMoveTarget * accelRate * Time.deltaTime;
                float vel = velocity.magnitude;
                // Above the allowed speed, the magnitude eases down at twice accelRate per second
                // instead of snapping: allowed 4, speed 5, accelRate 2 and a 0.1 s frame give 4.6.
                if (vel > allowedMaxSpeed)
                {
                    vel = Mathf.MoveTowards(vel, allowedMaxSpeed, accelRate * 2 * Time.deltaTime);
                    velocity = Vector3.ClampMagnitude(velocity, vel);
                }
            }
        }

        public override void OnDrawGizmos()
        {
            base.OnDrawGizmos();

            Visualizer.primitives(eVisType.Gizmo).Ray(position, velocity, new Color(0.5f, 0.2f, 1f));
            Color def = new Color(0.5f, 0.5f, 1f);
            float y = 0;
            int size = 10;
            GizmoText.DrawText("Velocity mag: " + velocity.magnitude.ToString("0.0"), position, def, size, y += 12);
            GizmoText.DrawText("DistanceToPt: " + distanceToMoveTarget.ToString("0.0"), position, def, size, y += 12);
            GizmoText.DrawText("BrakingLength: " + brakingDistance.ToString("0.0"), position, def, size, y += 12);
            GizmoText.DrawText("wantsToDecelerate = " + wantsToDecelerate.ToString(), position, def, size, y += 12);
            GizmoText.DrawText("hasArrived = " + hasArrived.ToString(), position, def, size, y += 12);
        }
    }
}
