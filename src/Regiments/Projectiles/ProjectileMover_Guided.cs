/*
 * Moves a guided projectile toward a wandering aim point near its target. Each frame while it can
 * move, Update advances the flight clock and turns a horizontal sway vector. It also speeds the
 * projectile up from 1% of maxSpeed toward maxSpeed and recomputes pointOffset, which moveTarget
 * adds to the last known target position. MovementStep either drops a lost projectile toward the
 * ground or keeps a terrain-following one above the coarse terrain height. IsTargetLost ends
 * guidance after 20 seconds or when the shooter can no longer guide the shot.
 */
using System;
using UnityEngine;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.Projectiles
{
    public class ProjectileMover_Guided : ProjectileMover_Aimed
    {
        protected Vector3 swayOffset = Vector3.zero;

        public float maxSwayRadius = 15f;
        [Range(0, 500)]
        public float acceleration = 15f;
        public bool fireAndForget = false;
        public float proximityDist_1 = 150f;
        public float proximityDist_0 = 50f;

        protected bool followTerrain;

        protected float flightTime = 0f;

        protected Vector3 pointOffset;

        private float swayAngle;

        protected override Vector3 moveTarget
        {
            get { return core.lastTargetPosition + pointOffset; }
        }
        protected float proximityT
        {
            // Rises from 0 to 1 as the distance to the target shrinks from proximityDist_0 +
            // proximityDist_1 down to proximityDist_0. With the defaults 50 and 150, a distance of
            // 200 gives 0, 125 gives 0.5, and 50 or closer gives 1.
            get { return 1f - Mathf.Clamp01((position.DistTo(core.lastTargetPosition) - proximityDist_0) / proximityDist_1); }
        }

        public override void OnPlaced(bool isTargetValid)
        {
            base.OnPlaced(isTargetValid);

            // Terrain following applies only when hits are aligned to the ground and the shot
            // starts at or above the initial target height.
            followTerrain = core.assignment.alignHitsToGround && core.spawnPosition.y >= core.initialTargetPosition.y;

            currentSpeed = maxSpeed / 100f;

            flightTime = 0f;
            // Set here as well so moveTarget is usable before the first Update runs.
            pointOffset = Vector3.Lerp(swayOffset + combinedOffset, missError, proximityT);
        }

        public override void OnTargetReached()
        {
            base.OnTargetReached();

            StopAllCoroutines();
        }


        #region MOVEMENT CORE
        protected override void Update()
        {
            base.Update();

            if (canMove)
            {
                flightTime += Time.deltaTime;

                // Turning 360 degrees per second makes the sway vector, of length maxSwayRadius,
                // circle the target once each second in the horizontal plane.
                swayAngle += Time.deltaTime * 360f;
                swayOffset = Quaternion.Euler(0f, swayAngle, 0f) * Vector3.forward * maxSwayRadius;

                currentSpeed += acceleration * Time.deltaTime;
                if (currentSpeed > maxSpeed)
                    currentSpeed = maxSpeed;

                // Far from the target the aim point circles at sway plus combinedOffset; within
                // proximityDist_0 it settles on missError.
                pointOffset = Vector3.Lerp(swayOffset + combinedOffset, missError, proximityT);
            }
        }

        protected override void MovementStep(float delta)
        {
            base.MovementStep(delta);

            // A lost projectile sinks 10 units per second and skips terrain following.
            // IsTargetReached ends its flight once it reaches the coarse ground height.
            if (core.state == ProjectileCore.eState.TargetLost)
            {
                transform.position -= Vector3.up * 10f * delta;
                return;
            }

            if (followTerrain)
            {
                // Clearance falls to zero within 25 units of the aim point or 2 units of the
                // spawn. At 60 units from the aim point and far from spawn, 35 / 50 = 0.7 gives
                // 1.75 units of lift, and Lerp caps the lift at 2.5.
                float distToClosestPoint = Mathf.Min(position.DistTo(moveTarget) - 25f, position.DistTo(core.spawnPosition) - 2f);

                float correctionT = distToClosestPoint / 50f;
                float heightCorrection = Mathf.Lerp(0f, 2.5f, correctionT);

                float terrainHeight = MapHeightQueries.GetCoarseHeightAt(transform.position).OnlyPositive() + heightCorrection;
                // This only ever raises the projectile; if it is already above the terrain floor,
                // its height is kept.
                float heightAboveTerrain = Mathf.Max(transform.position.y, terrainHeight);
                transform.position = transform.position._XZ() + Vector3.up * heightAboveTerrain;
            }
        }

        protected override bool IsTargetReached()
        {
            return base.IsTargetReached() || (core.state == ProjectileCore.eState.TargetLost && transform.position.y - MapHeightQueries.GetCoarseHeightAt(transform.position) <= 0f);
        }
        #endregion

        #region GIZMOS
        private void OnDrawGizmos()
        {
            GizmoText.DrawText("Sway: " + swayOffset.ToString("0.00"), position, Color.green, 12);
            Visualizer.primitives(eVisType.Gizmo).Point(moveTarget, Color.magenta, 7f);
            GizmoText.DrawText("T", moveTarget, Color.magenta, 12);
        }
        #endregion


        public override bool IsTargetLost()
        {
            // The 20-second limit applies even to fire-and-forget shots, which skip only the
            // shooter and visibility checks below. Targets that are not platoons skip the
            // visibility check.
            if (flightTime >= 20f)
                return true;

            if (fireAndForget)
                return false;

            if (core.assignment.shooter.IsNull() || core.assignment.indivShooter.IsNull())
                return true;

            if (core.assignment.shooter.isRetreating)
                return true;

            PlatoonCore targetPlt = core.assignment.target as PlatoonCore;
            if (targetPlt.IsNotNull() && !targetPlt.isVisibleBy(core.assignment.shooter, core))
                return true;

            return false;
        }

    }
}
