/*
 * Base mover that moves at the full allowed speed and runs a three-state machine on each update.
 * Idle becomes Moving while the target is not reached, Moving becomes FinalRotation on arrival,
 * and FinalRotation returns to Idle once the mover faces the target rotation. Each state's hook
 * runs before the transition is checked, so a new state acts from the next update. Subclasses
 * change the motion by overriding the hooks, hasArrived, hasRotatedAtEnd and brakingDistance.
 */
using UnityEngine;

namespace meldefen.Regiments
{
    public class StandardMover : BaseMover, IMover
    {
        public SpeedMod AISpeedMod;
        public SpeedMod AffectSpeedMod;
        public SpeedMod ObstacleSpeedMod;
        public SpeedMod PinSpeedMod;
        public SpeedMod CoySpeedMod;
        public virtual float actualSpeedMod
        {
            get
            {
                // Starts from AffectSpeedMod, or 1, and takes the lowest of the active or relevant
                // mods, floored at 0: Obstacle 0.5 and Pin 0.8 with Affect off give 0.5.
                float m = AffectSpeedMod.active ? AffectSpeedMod.value : 1;

                if (ObstacleSpeedMod.active)
                    m = Mathf.Min(ObstacleSpeedMod.value, m);
                if (PinSpeedMod.active)
                    m = Mathf.Min(PinSpeedMod.value, m);
                if (AISpeedMod.isRelevant)
                    m = Mathf.Min(AISpeedMod.value, m);
                if (CoySpeedMod.isRelevant)
                    m = Mathf.Min(CoySpeedMod.value, m);

                m = Mathf.Max(0, m);
                return m;
            }
        }

        public float maxSpeed { get; protected set; }
        /// <summary>
        /// For example, maxSpeed 10 with a modifier of 0.5 allows 5.
        /// </summary>
        public virtual float allowedMaxSpeed { get { return maxSpeed * actualSpeedMod; } }
        public Vector3 velocity { get; protected set;}
        public float actualSpeed { get; protected set; }
        public virtual float maxTurnRate { get; protected set; }

        public enum eMoveState
        {
            Idle,Moving,FinalRotation
        }
        public eMoveState state { get; protected set; }
        public StandardMover(float maxSpeed, float turnRate) : base()
        {
            this.maxSpeed = maxSpeed;
            this.maxTurnRate = turnRate;
        }
        public virtual void Init()
        {
            // Runs one update right after OnStart, so the first state transition happens at once.
            OnStart();
            OnUpdate();
        }
        public bool IsDone
        {
            get { return state == eMoveState.Idle; }
        }
        public override void OnUpdate()
        {
            base.OnUpdate();
            switch (state)
            {
                case eMoveState.Idle:
                    IdleUpdate();
                    if (!hasArrived)
                    {
                        state = eMoveState.Moving;
                    }
                    else if (!hasRotatedAtEnd)
                        state = eMoveState.FinalRotation;
                    break;
                case eMoveState.Moving:
                    MovingUpdate();
                    if (hasArrived)
                    {
                        state = eMoveState.FinalRotation;
                    }
                    break;
                case eMoveState.FinalRotation:
                    FinalRotationUpdate();
                    if (hasRotatedAtEnd)
                    {
                        state = eMoveState.Idle;
                    }
                    break;
            }
        }

        protected virtual void IdleUpdate()
        {
            actualSpeed = 0;
            velocity = Vector3.zero;
        }
        protected virtual void MovingUpdate()
        {
            actualSpeed = allowedMaxSpeed;
            // Speed jumps to the allowed maximum with no acceleration; maxTurnRate is in degrees
            // per second.
            velocity = actualSpeed * forward._XZ();
            position += velocity * Time.deltaTime;
            rotation = Quaternion.RotateTowards(rotation, rotToMoveTarget, Time.deltaTime * maxTurnRate);
        }
        protected virtual void FinalRotationUpdate()
        {
            actualSpeed = 0;
            velocity = actualSpeed * forward._XZ();
            position += velocity * Time.deltaTime;
            if(moveTarget.hasRot)
                rotation = Quaternion.RotateTowards(rotation, moveTarget.rot, Time.deltaTime * maxTurnRate);
        }

        public virtual bool hasArrived
        {
            get
            {
                // A target with no point counts as reached. Otherwise arrival is within one
                // frame's travel, so the mover does not overshoot: 5 units/s at a 0.02 s frame
                // gives 0.1.
                return !moveTarget.hasPoint || distanceToMoveTarget <= brakingDistance;
            }
        }
        public virtual bool hasRotatedAtEnd
        {
            get { return !moveTarget.hasRot || Quaternion.Angle(rotation, moveTarget.rot) < 10; }
        }
        public virtual float brakingDistance
        {
            get { return allowedMaxSpeed * Time.deltaTime; }
        }

        protected override Quaternion GetRotationToMoveTarget()
        {
            // During the final turn, the target rotation replaces the direction to the point.
            if (state == eMoveState.FinalRotation && moveTarget.hasRot)
                return moveTarget.rot;
            return base.GetRotationToMoveTarget();
        }

        public override void OnDrawGizmos()
        {
            base.OnDrawGizmos();
            GizmoText.DrawText(state.ToString(), position, Color.green, 12, 12);
        }
    }
}
