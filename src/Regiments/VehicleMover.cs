/*
 * Drives a vehicle with acceleration and a turn rate that ramps up and down. While Moving, it
 * speeds up only when facing the target closely enough and turns more slowly the faster it goes.
 * While Idle and during the final turn it brakes, and the final turn starts only after it has
 * stopped. OnUpdate advances position by the velocity the hooks leave and records the speed change
 * over the frame.
 */
using UnityEngine;

namespace meldefen.Regiments
{
    using Regiments.Units.Rigging;

    public class VehicleMover : ReversibleStdMover
    {
        /// <summary>
        /// Degrees of remaining turn accepted at the end.
        /// </summary>
        private const float allowedAngularDifToTarget = 1f;
        /// <summary>
        /// Turn rate rises at 50 and falls at 80 degrees per second, each second.
        /// </summary>
        private const float turnAccelRate = 50;
        private const float turnDecelRate = 80;
        public float accelRate { get; protected set; }
        public float decelRate { get; protected set; }
        public float decelRate_abs { get; protected set; }
        public float lastSpeedDelta { get; protected set; }

        public bool isDecelerating { get; protected set; }

        protected virtual Vector3 accelDirection
        {
            get { return moveMode == eMoveMode.Reverse ? -forward._XZ() : forward._XZ(); }
        }
        public float actualTurnRate { get; protected set; }
        public override bool hasRotatedAtEnd
        {
            get { return !moveTarget.hasRot || Quaternion.Angle(rotation._Y(), moveTarget.rot._Y()) < allowedAngularDifToTarget; }
        }

        public VehicleMover(UnitMovementRig moveRig) : base(moveRig.maxSpeed, moveRig.turnRate)
        {
            accelRate = moveRig.accelRate;
            decelRate = moveRig.decelRate;
            decelRate_abs = Mathf.Abs(moveRig.decelRate);

            moveMode = eMoveMode.Direct;
        }

        public override void OnUpdate()
        {
            float oldSpeed = velocity.magnitude;
            base.OnUpdate();
            position += velocity * Time.deltaTime;
            float speed = velocity.magnitude;
            this.actualSpeed = speed;
            // For example, 3 units/s before and 3.2 after gives 0.2.
            lastSpeedDelta = speed - oldSpeed;
        }

        protected override void IdleUpdate()
        {
            Decelerate();
            ReduceRotSpeed();
        }
        protected override void MovingUpdate()
        {
            TryAccelerate();
            // Uses last frame's speed. At half maxSpeed or more, turning drops to 20 percent;
            // maxSpeed 10 and speed 2.5 give 0.5 and a factor of 0.6.
            float percSpeedDiff = maxSpeed == 0 ? 0 : actualSpeed / (maxSpeed / 2);
            float minSpeed = 0.2f;
            float speedMod = Mathf.Lerp(1f, minSpeed, percSpeedDiff);
            rotation = RotateTowards(rotToMoveTarget, speedMod);
        }
        protected override void FinalRotationUpdate()
        {
            Decelerate();
            // The check is for exactly zero, so the vehicle turns in place only after it has fully
            // stopped.
            if (moveTarget.hasRot && actualSpeed == 0)
                rotation = RotateTowards(moveTarget.rot);
        }
        protected void ReduceRotSpeed()
        {
            actualTurnRate = Mathf.MoveTowards(actualTurnRate, 0, Time.deltaTime * turnDecelRate);
        }
        protected Quaternion RotateTowards(Quaternion rot, float rotSpeedMod = 1)
        {
            float angle = Quaternion.Angle(rotation._Y(), rot._Y());            //Angle to target
            // This is the angle turned while braking from maxTurnRate at turnDecelRate, like the
            // braking distance below: maxTurnRate 40 gives 10 degrees.
            float angleMax = maxTurnRate * maxTurnRate / (2 * turnDecelRate);    //squared to higher weight high angles
            // Lerp clamps, so beyond angleMax the target rate is maxTurnRate, and it shrinks
            // toward 0.5 near the goal: 5 of 10 degrees at rate 40 gives 20.25.
            float maxTurn = Mathf.Lerp(0.5f, maxTurnRate, angle / angleMax);
            
            float accelRate = maxTurn > actualTurnRate ? turnAccelRate : turnDecelRate;
            actualTurnRate = Mathf.MoveTowards(actualTurnRate, maxTurn, Time.deltaTime * accelRate);
            return Quaternion.RotateTowards(rotation, rot, Time.deltaTime * actualTurnRate * rotSpeedMod);
        }

        protected virtual void TryAccelerate()
        {
            float dot = Vector3.Dot(forward._XZ(), dirToMoveTarget._XZ());
            // Brakes rather than accelerates when it has arrived or faces too far from the target,
            // so it turns before speeding up.
            if (hasArrived || dot < 0.9f)
                Decelerate();
            else
                Accelerate();
        }
        protected virtual void Decelerate()
        {
            isDecelerating = true;
            velocity = Vector3.MoveTowards(velocity, Vector3.zero, decelRate_abs * Time.deltaTime);
        }
        protected virtual void Accelerate()
        {
            isDecelerating = false;
            // Moves velocity toward forward times allowedMaxSpeed at accelRate; any other move
            // mode uses -forward.
            if (moveMode == eMoveMode.Direct)
                velocity = Vector3.MoveTowards(velocity, forward * allowedMaxSpeed, accelRate * Time.deltaTime);
            else
                velocity = Vector3.MoveTowards(velocity, -forward * allowedMaxSpeed, accelRate * Time.deltaTime);
        }
        public override float brakingDistance
        {
            get
            {   //V = a*t, t = V/a.   X=1/2 * a * t^2.  X = ((v/acc) ^2) * (acc/2). Reduces to  V^2 / (acc*2)
                // Taking the larger of the two speeds stops a speed modifier from shortening the
                // stopping margin: speed 12 and decelRate 6 give 12.
                float maxSpeed = Mathf.Max(allowedMaxSpeed, this.maxSpeed);
                return (Mathf.Pow(maxSpeed, 2) / 2) / decelRate_abs;
            }
        }

        public override void OnDrawGizmos()
        {
            base.OnDrawGizmos();

            float angle = Quaternion.Angle(rotation._Y(), moveTarget.rot._Y());
            Color def = new Color(0.7f, 0.7f, 1f);
            float y = 12;
            int size = 10;
            GizmoText.DrawText("Angle: " + angle.ToString("0.00"), position, def, size, y += 12);
            GizmoText.DrawText("Actual turn rate: " + actualTurnRate.ToString("0.00"), position, def, size, y += 12);

            Visualizer.primitives(eVisType.Gizmo).Ray(position, rotation * Vector3.forward * 10, Color.green);
            // The green ray is the current facing and the cyan ray the direction to the move
            // target, both 10 units long.
            Visualizer.primitives(eVisType.Gizmo).Ray(position, rotToMoveTarget * Vector3.forward * 10, Color.cyan);
        }
    }
}
