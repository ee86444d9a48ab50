/*
 * Base turret logic that rotates a turret in yaw, relative to its parent, toward a target rotation
 * at a rate that speeds up and slows down. SetTarget and ClearTarget switch state and reset the
 * speed. Subclasses pick targetRot each frame, call one of the speed updaters and then
 * UpdateTurretRotation. IsTargetInFireSector tells the weapon code whether the turret points close
 * enough to fire.
 */
using UnityEngine;
namespace meldefen.Regiments.Units
{
    public class UnitTurretController : UnitBaseClass
    {

        protected float currentRotSpeed;
        /// <summary>
        /// Yaw rotation in the parent's space that subclasses fill in before UpdateTurretRotation.
        /// </summary>
        protected Quaternion targetRot;
        public float turretRotationSpeed = 60;
        /// <summary>
        /// Angle in degrees used both as the firing tolerance and as the point where the turret
        /// switches from speeding up to slowing down.
        /// </summary>
        public float allowedAngularDifToTarget = 5;
        public ITargetable target { get; protected set; }
        public IIndividualTarget indivTarget { get; protected set; }

        public enum eState { Free, HighReady, SetTarget }
        public eState state;

        /// <summary>
        /// Countdown in seconds for the HighReady state; subclasses reduce it and leave the state
        /// when it reaches zero.
        /// </summary>
        protected float highReadyTime;



        protected virtual float accelRate { get { return 24; } }
        protected virtual float decelRate { get { return 96; } }
        protected virtual float HighReadyPeriod { get { return 9; } }

        public virtual void SetTarget(ITargetable target, IIndividualTarget indivTarget)
        {
            this.target = target;
            this.indivTarget = indivTarget;
            state = eState.SetTarget;
            // Speed restarts from zero, so each new target makes the turret spin up again.
            currentRotSpeed = 0;
        }

        public virtual void ClearTarget()
        {
            state = eState.HighReady;
            highReadyTime = HighReadyPeriod;
            currentRotSpeed = 0;
        }

        public virtual bool IsTargetInFireSector(AttackRequest request)
        {
            if (NullChecks.IsNull(request.target)) return false;
            // A turret on an unseen platoon is not rotated by UnitLandTurretController, so it is
            // treated as aimed.
            if (!platoon.IsVisibleToPlr()) return true;

            Vector3 tPos = NullChecks.isNull(request.indivTarget) ? request.target.GetPosition() : request.indivTarget.position;
            Quaternion targetLocalRot = WPUtils.HorizontalLookAt(transform.parent.InverseTransformDirection(tPos - transform.position));

            // Compares yaw only, so turret pitch does not affect the check.
            return Quaternion.Angle(transform.localRotation._Y(), targetLocalRot) < allowedAngularDifToTarget;
        }

        protected virtual void UpdateTurretRotation()
        {
            transform.localRotation = Quaternion.RotateTowards(transform.localRotation, targetRot, Time.deltaTime * currentRotSpeed);
        }

        protected virtual void UpdateRotSpeed_Target()
        {
            // When more than 5 degrees off, the speed rises toward full at 24 per second, reaching
            // 60 in 2.5 s. Closer than that, it drops at 96 per second to 5%, which is 3 degrees
            // per second.
            if (Quaternion.Angle(transform.localRotation, targetRot) > allowedAngularDifToTarget) currentRotSpeed = Mathf.MoveTowards(currentRotSpeed, turretRotationSpeed, Time.deltaTime * accelRate);
            else currentRotSpeed = Mathf.MoveTowards(currentRotSpeed, turretRotationSpeed * 0.05f, Time.deltaTime * decelRate);
        }
        protected virtual void UpdateRotSpeed_Scan()
        {
            // Scan speed settles at a fifth of full speed, 12 degrees per second by default.
            currentRotSpeed = Mathf.MoveTowards(currentRotSpeed, turretRotationSpeed / 5, Time.deltaTime * accelRate);
        }

        protected virtual Quaternion GetRotationToTarget()
        {
            if (NullChecks.isNull(indivTarget)) return GetRotationTo(target.GetPosition());
            return GetRotationTo(indivTarget.position);
        }

        protected Quaternion GetRotationTo(Vector3 pos)
        {
            // Turns the world direction into parent space, so the result matches localRotation.
            return WPUtils.HorizontalLookAt(transform.parent.InverseTransformDirection(pos - transform.position));
        }
    }
}
