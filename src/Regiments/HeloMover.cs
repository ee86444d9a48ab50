/*
 * Helicopter movement that integrates a velocity instead of stepping position directly. Each state
 * update runs HeloMoveStep, which either brakes toward zero or accelerates along dirToMoveTarget.
 * OnUpdate then moves position by velocity and turns toward rotToMoveTarget at maxTurnRate degrees
 * per second. Acceleration, deceleration, speed and turn rate come from the UnitMovementRig.
 */
using meldefen.Regiments.Units.Rigging;
using UnityEngine;

namespace meldefen.Regiments
{
    public class HeloMover : ReversibleStdMover, IMover
    {
        public float accelRate { get; protected set; }
        public float decelRate { get; protected set; }
        public float decelRate_abs { get { return Mathf.Abs(decelRate); } }

        public HeloMover(UnitMovementRig moveRig) :
            base(moveRig.maxSpeed, moveRig.turnRate)
        {
            this.accelRate = moveRig.accelRate;
            this.decelRate = moveRig.decelRate;
        }

        /// <summary>
        /// Reverse is ignored, so moveMode stays Direct and no reverse speed factor applies.
        /// </summary>
        public override void SetUseReverse(bool state) {}

        public override void OnUpdate()
        {
            base.OnUpdate();
            actualSpeed = velocity.magnitude;
            position += velocity * Time.deltaTime;
            rotation = Quaternion.RotateTowards(rotation, rotToMoveTarget, Time.deltaTime * maxTurnRate);
        }

        public override bool hasRotatedAtEnd
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Uses v²/2a: maxSpeed 20 and decelRate 10 give 400 / 2 / 10 = 20 units. A zero decelRate
        /// gives infinity.
        /// </summary>
        public override float brakingDistance { get { return Mathf.Pow(maxSpeed, 2) / 2 / decelRate_abs; } }

        protected virtual bool wantsToDecelerate
        {
            get
            {
                // Above 5 units per second, the velocity heading is compared with the target
                // direction; at lower speeds, the facing angle is used.
                float heloDeltaAngle = velocity.magnitude > 5f ?
                    velocity.HorizontalAngle(dirToMoveTarget) :
                    angleToMoveTarget;
                // Braking starts past 20 degrees of misalignment or on arrival.
                return heloDeltaAngle > 20f || hasArrived;
            }
        }

        protected override void IdleUpdate()
        {
            HeloMoveStep();
        }

        protected override void MovingUpdate()
        {
            HeloMoveStep();
        }

        protected override void FinalRotationUpdate()
        {
            HeloMoveStep();
        }

        #region Helo Stuff

        protected void HeloMoveStep()
        {
            if (wantsToDecelerate)
            {
                // Returning here means no acceleration is added in a braking frame.
                velocity = Vector3.MoveTowards(velocity, Vector3.zero, decelRate_abs * Time.deltaTime);
                return;
            }

            Vector3 dirNorm = dirToMoveTarget.normalized;
            velocity += dirNorm * accelRate * Time.deltaTime;
            float velMag = velocity.magnitude;
            if (velMag > allowedMaxSpeed)
            {
                // Excess speed is bled off at twice accelRate instead of clipped: allowedMaxSpeed
                // 10, speed 12, accelRate 2 and dt 0.1 give 11.6.
                velMag = Mathf.MoveTowards(velMag, allowedMaxSpeed, accelRate * 2 * Time.deltaTime);
                velocity = Vector3.ClampMagnitude(velocity, velMag);                
            }
        }

        #endregion

        public override void OnDrawGizmos()
        {
            base.OnDrawGizmos();

            Visualizer.primitives(eVisType.Gizmo).Ray(position, velocity, new Color(.5f, .2f, 1f));
            Color color = new Color(.5f, .5f, 1f);
            float y = 0;
            int textSize = 10;

            // Each label's offset grows by 12, so the lines stack.
            GizmoText.DrawText($"Velocity mag: {velocity.magnitude:0.0}", position, color, textSize, y += 12);
            GizmoText.DrawText($"DistanceToPt: {distanceToMoveTarget:0.0}", position, color, textSize, y += 12);
            GizmoText.DrawText($"BrakingLength: {brakingDistance:0.0}", position, color, textSize, y += 12);
            GizmoText.DrawText($"wantsToDecelerate = {wantsToDecelerate}", position, color, textSize, y += 12);
            GizmoText.DrawText($"hasArrived = {hasArrived}", position, color, textSize, y += 12);
        }
    }
}
