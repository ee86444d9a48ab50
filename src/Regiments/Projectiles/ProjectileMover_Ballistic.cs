/*
 * Flies the shell along an arc from core.spawnPosition to the target. Position comes from a
 * parameter t that GetMoveT derives from the remaining distance. At each t, horizontal position
 * and base height are interpolated linearly, and an arc curve scaled by actualArcHeight is added
 * on top. Arc height and starting speed both grow with target distance as a fraction of
 * modMaxRange. GetGunElevationAgainstPosition gives the gun a matching pitch.
 */
using UnityEngine;

namespace meldefen.Regiments.Projectiles
{
    public class ProjectileMover_Ballistic : ProjectileMover_Aimed
    {
        public float maxArcHeight = 10;

        protected AnimationCurve arcCurve;
        protected float actualArcHeight;
        /// <summary>
        /// Fraction of maxSpeed used at zero range. Subclasses lower it for slower lobbed shots.
        /// </summary>
        protected virtual float arcSpeedCoeff => 0.9f;

        protected override void Awake()
        {
            base.Awake();

            // Arc shape: 0 at both ends and 1 at t 0.5, with steep start and end slopes.
            arcCurve = new AnimationCurve();
            arcCurve.AddKey(new Keyframe(0, 0, 5, 5));
            arcCurve.AddKey(new Keyframe(0.5f, 1, 0, 0));
            arcCurve.AddKey(new Keyframe(1, 0, -5, -5));
            arcCurve.postWrapMode = WrapMode.Once;
        }

        public override void OnEarlyPlaced()
        {
            base.OnEarlyPlaced();

            // Height scales with range; for example, maxArcHeight 10 and a target at half of
            // modMaxRange give 5.
            actualArcHeight = Mathf.Lerp(0, maxArcHeight, core.distToInitPos / values.modMaxRange);
            // Faces the shell along the chord to the top of the arc before the first movement
            // step.
            transform.rotation = WPUtils.LookRotation(EvaluatePosition(0.5f) - EvaluatePosition(0));
        }

        public override void OnPlaced(bool isTargetValid)
        {
            base.OnPlaced(isTargetValid);

            // Mathf.Lerp clamps its fraction, so at or beyond modMaxRange the speed is full
            // maxSpeed. With coeff 0.9 and max 600, a target at zero distance starts at 540.
            currentSpeed = Mathf.Lerp(maxSpeed * arcSpeedCoeff, maxSpeed, core.distToInitPos / values.modMaxRange); //range of misility
            actualArcHeight = Mathf.Lerp(0, maxArcHeight, core.distToInitPos / values.modMaxRange); //range of missility too i guess.
        }

        protected override void MovementStep(float delta)
        {
            // Evaluated one step ahead, at the distance left after moving currentSpeed * delta.
            Vector3 nextPos = EvaluatePosition(GetMoveT(core.distToInitPos - currentSpeed * delta));
            // Sampled 0.05 further along to get a forward direction for the rotation.
            Vector3 next = EvaluatePosition(GetMoveT(core.distToInitPos - currentSpeed * delta - 0.05f)) - nextPos;

            transform.position = nextPos;
            // At the very end both samples clamp to t 1 and the difference is zero, so rotation is
            // left unchanged.
            if (next.magnitude > 0)
            {
                transform.rotation = WPUtils.LookRotation(next);
            }
        }

        /// <summary>
        /// For example, spawn height 0, target height 10, t 0.5 and arc height 5 give y = 5 + 1 * 5
        /// = 10.
        /// </summary>
        protected Vector3 EvaluatePosition(float evalT)
        {
            //lerp on curve
            Vector3 pos = Vector3.Lerp(core.spawnPosition, moveTarget, evalT);

            //override height with straight line
            float height = Mathf.Lerp(core.spawnPosition.y, moveTarget.y, evalT);

            //add in arc - just as easy...
            float arc = arcCurve.Evaluate(evalT) * actualArcHeight + height;

            // Only the height comes from the arc; x and z stay on the straight line.
            return new Vector3(pos.x, arc, pos.z);
        }

        protected override bool IsTargetReached()
        {
            // Reached when t hits 1, that is, when core.distToInitPos is 0 or below.
            return GetMoveT(core.distToInitPos) >= 1;
        }

        protected float GetMoveT(float dist)
        {
            // A zero spawn-to-target distance counts as already arrived, which also avoids
            // dividing by zero.
            if (core.distFromSpawnToInitPos == 0) { return 1; }
            // For example, 1000 from spawn to target with 250 left gives t 0.75.
            return Mathf.Clamp01(1 - dist / core.distFromSpawnToInitPos);
        }
        
        public override Quaternion GetGunElevationAgainstPosition(Vector3 from, Vector3 to)
        {
            // Aims at the midpoint between the two positions, raised by twice the range-scaled arc
            // height.
            Vector3 aP = Vector3.Lerp(from, to, 0.5f);

            if (arcCurve == null || arcCurve.length == 0)
            {
                arcCurve = new AnimationCurve();
                arcCurve.AddKey(new Keyframe(0, 0, 5, 5));
                arcCurve.AddKey(new Keyframe(0.5f, 1, 0, 0));
                arcCurve.AddKey(new Keyframe(1, 0, -5, -5));
                arcCurve.postWrapMode = WrapMode.Once;
            }

            // Uses the XZ distance over modMaxRange to get the same arc height as in flight, then
            // doubles it; for example, maxArcHeight 10 at half range gives 10 above the midpoint
            // height.
            float arc = Mathf.Lerp(0, maxArcHeight, from.XZDistTo(to) / values.modMaxRange) * 2f + aP.y;

            aP = new Vector3(aP.x, arc, aP.z);

            return WPUtils.LookRotation(Vector3.Normalize(aP - from));
        }
    }
}
