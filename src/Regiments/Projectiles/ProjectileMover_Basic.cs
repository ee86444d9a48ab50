/*
 * Moves a projectile straight at its target at currentSpeed every frame. On arrival it tells
 * core.OnTargetReached and stops. Movement is allowed again only by OnPlaced, which also resets
 * the speed. IsTargetReached, MovementStep and moveTarget are virtual, so the arc movers can
 * replace the path and the arrival test.
 */
using UnityEngine;

namespace meldefen.Regiments.Projectiles
{
    public class ProjectileMover_Basic : ProjectileModuleBase
    {
        [Range(1, 2000)] public float maxSpeed = 600;

        public float currentSpeed { get; protected set; }
        /// <summary>
        /// Read every frame, so changes to core.initialTargetPosition during flight redirect the
        /// projectile.
        /// </summary>
        protected virtual Vector3 moveTarget => core.initialTargetPosition;

        protected bool canMove = true;

        protected void OnDisable()
        {
            // Stops movement when disabled, so a reused projectile does not move until it is
            // placed again.
            canMove = false;
        }

        public override void OnPlaced(bool isTargetValid)
        {
            base.OnPlaced(isTargetValid);
            canMove = true;
            currentSpeed = maxSpeed;
        }

        protected virtual void Update()
        {
            Step();
        }

        protected virtual void Step()
        {
            if (!canMove) { return; }

            if (IsTargetReached())
            {
                // Arrival is reported once, because canMove is cleared right after.
                core.OnTargetReached();
                canMove = false;
                return;
            }

            MovementStep(Time.deltaTime);
        }

        protected virtual void MovementStep(float delta)
        {
            Vector3 move = moveTarget - transform.position;
            // MoveTowards never overshoots, so the projectile stops exactly on the target.
            transform.position = Vector3.MoveTowards(position, moveTarget, currentSpeed * delta);

            // LookRotation is skipped for a zero vector, which happens once the projectile sits on
            // its target.
            if (move.magnitude > 0)
            {
                transform.rotation = WPUtils.LookRotation(move);
            }
        }

        protected virtual bool IsTargetReached()
        {
            bool isGroundAligned = core.assignment.alignHitsToGround;
            // Ground-aligned shots compare only horizontal distance, so height differences do not
            // block arrival.
            float dist = isGroundAligned ? position.XZDistTo(moveTarget) : position.DistTo(moveTarget);

            // Arrives when the nearer of the aim point and core.lastTargetPosition is within one
            // frame of travel at maxSpeed; for example, 600 * 0.016 = 9.6 units.
            return Mathf.Min(isGroundAligned ? position.XZDistTo(core.lastTargetPosition) : position.DistTo(core.lastTargetPosition), dist) < maxSpeed*Time.deltaTime;
        }

        public virtual bool IsTargetLost() { return false; }
    }
}
