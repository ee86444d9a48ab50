/*
 * Flies an artillery shell along an arc. The base step moves it horizontally at full speed from
 * placement, and each step its height is replaced by an authored curve, scaled by arcHeight above
 * the aim point and sampled by the share of the spawn-to-impact distance already covered. The
 * shell lands when no distance to the initial target position is left. Misses scatter within a
 * circle whose radius is the projectile's arty offset, with no overfly or lead error.
 */
using UnityEngine;

namespace meldefen.Regiments.Projectiles
{
    public class ProjectileMover_TAArtyBallistic : ProjectileMover_Aimed
    {
        public AnimationCurve arcCurve;
        public float arcHeight = 200f;

        public override void OnPlaced(bool isTargetValid)
        {
            base.OnPlaced(isTargetValid);

            canMove = true;
            currentSpeed = maxSpeed;
        }

        protected override void MovementStep(float delta)
        {
            base.MovementStep(delta);
            float height = GetHeight();
            transform.position = new Vector3(transform.position.x, height, transform.position.z);

        }

        protected float GetHeight()
        {
            float alignedHeight = moveTarget.y;
            return arcCurve.Evaluate(t) * arcHeight + alignedHeight;
        }

        protected override bool IsTargetReached()
        {
            return core.distToInitPos <= 0f;
        }

        protected virtual float t
        {
            // t is 0 at the spawn and 1 at the impact point; with 1000 units in total and 250
            // left, t is 0.75.
            get { return Mathf.Clamp01(1f - core.distToInitPos / core.distFromSpawnToInitPos); }
        }

        public override void OnHitRoll(bool isHit, float mos)
        {
            base.OnHitRoll(isHit, mos);

            // The base roll has added the scatter (GetMissError below) to the impact point once;
            // the point is aligned to the ground here.
            core.initialTargetPosition = MapHeightQueries.GetAlignedPosition(core.initialTargetPosition);
        }

        protected override Vector3 GetMissError()
        {
            return GetRadialError() + GetOverflyError();
        }

        protected override Vector3 GetRadialError()
        {
            float radius = values.accuracyToArtyOffset;
            return Vector3.zero.RandomizeCircular(radius);
        }

        protected override Vector3 GetOverflyError()
        {
            return Vector3.zero;
        }

        protected override Vector3 GetLeadOffset()
        {
            return Vector3.zero;
        }
    }
}
