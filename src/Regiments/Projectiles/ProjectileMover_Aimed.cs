/*
 * Moves the shot's target position when the hit is rolled: a lead for moving targets plus a random
 * error, small on hits and larger on misses. Missed ground-aligned shots are then snapped to the
 * ground. Each part of the error is virtual, so the ballistic and artillery movers can replace it.
 */
using UnityEngine;

namespace meldefen.Regiments.Projectiles
{
    public class ProjectileMover_Aimed : ProjectileMover_Basic
    {
        [Range(10, 100)] public float maxOffsetRadius = 50;

        /// <summary>
        /// Hit result from the latest roll, which GetMissError reads.
        /// </summary>
        protected bool isHit;
        protected Vector3 combinedOffset;
        protected Vector3 leadOffset;
        protected Vector3 missError;

        //for ships, probably, where I want gun rot to follow the shell arc regardless of arc type
        public bool alwaysRunGunElevLogic;

        public override void OnHitRoll(bool isHit, float mos)
        {
            base.OnHitRoll(isHit, mos);
            this.isHit = isHit;

            leadOffset = GetLeadOffset();
            missError = GetMissError();

            combinedOffset = missError + leadOffset;

            // The aim point is changed in place, so everything that reads
            // core.initialTargetPosition afterwards uses the offset value.
            core.initialTargetPosition += combinedOffset;

            if (core.assignment.alignHitsToGround && !isHit)
            {
                // Only misses are snapped; hits keep their height on top of the jitter.
                core.initialTargetPosition = MapHeightQueries.GetAlignedPosition(core.initialTargetPosition);
            }
        }

        /// <summary>
        /// On a hit, returns only a small random jitter. On a miss, adds the radial and overfly
        /// errors and scales them by how far the target is.
        /// </summary>
        protected virtual Vector3 GetMissError()
        {
            //return hits
            if (isHit) { return Vector3.zero.Randomize(0.4f, 0.15f, 0.4f); }

            //return misses
            Vector3 error = GetRadialError() + GetOverflyError();

            //adjust by proximity
            float initDist = Vector3.Distance(core.initialTargetPosition, transform.position);
            // Error grows with range and is clamped at full size; for example, a target 500 away
            // with modMaxRange 1000 gets half the error.
            error = Vector3.Lerp(Vector3.zero, error, initDist / values.modMaxRange);

            return error;
        }

        protected virtual Vector3 GetRadialError()
        {
            Vector3 radErr;

            // Lowest magnitude per axis: one third of maxOffsetRadius, but never less than 10; for
            // example, 50 gives 16.5 and 20 gives 10.
            float chaosOffset = Mathf.Max(10, maxOffsetRadius*0.33f);

            float multX = Random.value > 0.5 ? -1 : 1;
            float multZ = Random.value > 0.5 ? -1 : 1;

            // Each horizontal axis gets a magnitude between chaosOffset and maxOffsetRadius with a
            // random sign, so a miss never lands within chaosOffset of the aim point on either
            // axis.
            float offsetX = multX * Random.Range(chaosOffset, maxOffsetRadius);
            float offsetZ = multZ * Random.Range(chaosOffset, maxOffsetRadius);

            radErr = new Vector3(offsetX, 0, offsetZ);

            // Vertical error, up to half the radius either way, is added only when hits are not
            // aligned to the ground.
            if (!core.assignment.alignHitsToGround) { radErr.y = Random.Range(-maxOffsetRadius, maxOffsetRadius) / 2f; }

            return radErr;
        }

        protected virtual Vector3 GetOverflyError()
        {
            // Unity's integer Random.Range excludes its upper bound, so the factor is -1, 0, 1 or
            // 2: the miss falls short, lands level with the target, goes long, or goes twice as
            // long along the horizontal line of fire.
            return Vector3.Normalize(core.initialTargetPosition - position)._XZ() * maxOffsetRadius * Random.Range(-1, 3);
        }

        protected virtual Vector3 GetLeadOffset()
        {
            IIndividualTarget ind = core.assignment.individualTarget;
            if (ind.IsNull()) { return Vector3.zero; }

            // Travel time is the initial range at max speed; for example, range 600 at speed 600
            // gives 1 s, then 1.1 s.
            float time = (core.assignment.initialRange / maxSpeed) * 1.1f; //slightly sneaky
            // Leads by the target's velocity over that time; with no individual target, no lead is
            // added.
            return ind.velocity * time;
        }

        public virtual Quaternion GetGunElevationAgainstPosition(Vector3 from, Vector3 to)
        {
            return WPUtils.LookRotation(Vector3.Normalize(to - from));
        }
    }
}
