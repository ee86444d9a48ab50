/*
 * Mortar version of the artillery mover: a full-height arc at every range, a low starting speed,
 * and aim refined against predicted platoon movement. If the target is a PlatoonCore with
 * strike-targeting data, OnHitRoll replaces the base aim with a predicted intercept point, adds a
 * new miss error and snaps it to the ground.
 */
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.Projectiles
{
    public class ProjectileMover_Ballistic_Mortar : ProjectileMover_Ballistic_Arty
    {
        /// <summary>
        /// Speed starts at a third of maxSpeed at zero range.
        /// </summary>
        protected override float arcSpeedCoeff => 0.33f;

        public override void OnEarlyPlaced()
        {
            base.OnEarlyPlaced();

            // Overrides the range-scaled height the base just set, so short and long mortar shots
            // arc equally high; the rotation is redone for the new arc.
            actualArcHeight = maxArcHeight;
            transform.rotation = WPUtils.LookRotation(EvaluatePosition(0.5f) - EvaluatePosition(0));
        }

        public override void OnPlaced(bool isTargetValid)
        {
            base.OnPlaced(isTargetValid);

            // Also overrides the range-scaled height set in the base OnPlaced.
            actualArcHeight = maxArcHeight;
        }

        public override void OnHitRoll(bool isHit, float mos)
        {
            base.OnHitRoll(isHit, mos);

            //fine tune
            PlatoonCore pc = core.assignment.target as PlatoonCore;
            // Targets that are not platoons keep the aim point from the base roll.
            if (pc == null) { return; }

            StrikeTargetData data = StrikeTargetingManager.active.GetSTDForPlatoon(pc);
            if (data == null) { return; }

            //next intercept position with our speed and weapon stats
            float estTravelTime = pc.DistanceTo(position) / movement.maxSpeed;
            // Travel time is straight-line distance over maxSpeed; for example, 600 at speed 200
            // gives 3 s. This replaces, rather than adds to, the point from the base roll.
            core.initialTargetPosition = data.GetPredictedPosition(estTravelTime);

            //then add in our misses
            core.initialTargetPosition += GetMissError();
            // The new miss error is added before the snap, so the final point is on the ground.
            core.initialTargetPosition = MapHeightQueries.GetAlignedPosition(core.initialTargetPosition);
        }
    }
}
