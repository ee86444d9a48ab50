/*
 * Moves a bounced projectile that falls and slows. Each step the target point sinks by a growing
 * downward velocity before the base step moves toward it, and speed then eases toward slowdownFrac
 * of maxSpeed.
 */
using System;
using UnityEngine;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.Projectiles
{
    public class ProjectileMover_Ricochet : ProjectileMover_Basic
    {
        public float slowDownTime = 1f;
        [Range(0, 1)]
        public float slowdownFrac = 0.33f;

        public float gravityMod = 1f;

        protected float downwardVel;

        protected override Vector3 moveTarget { get { return core.lastTargetPosition; } }

        public override void OnPlaced(bool isTargetValid)
        {
            base.OnPlaced(isTargetValid);

            downwardVel = 0f;
        }

        protected override void MovementStep(float delta)
        {
            // downwardVel grows by 17 × gravityMod per second, capped at 75. It is then subtracted
            // whole from the target point on every step, not scaled by delta.
            downwardVel = Mathf.Clamp(downwardVel + (delta * gravityMod * 17f), 0f, 75f);
            core.lastTargetPosition -= Vector3.up * downwardVel;

            base.MovementStep(delta);

            currentSpeed = Mathf.Lerp(currentSpeed, maxSpeed * slowdownFrac, delta * slowDownTime);
        }

        protected override bool IsTargetReached()
        {
            // Ends the flight once speed falls to 80% of the slowed speed; with slowdownFrac 0.33,
            // that is 0.264 of maxSpeed.
            if (currentSpeed <= slowdownFrac * 0.8f * maxSpeed)
                return true;

            return base.IsTargetReached();
        }
    }
}
