/*
 * Makes artillery shells burst in the air: the aim point is raised above the ground-snapped
 * target, and the shell counts as arrived once it is within airburstDist of it.
 */
using UnityEngine;

namespace meldefen.Regiments.Projectiles
{
    public class ProjectileMover_Ballistic_Arty_Airburst : ProjectileMover_Ballistic_Arty
    {
        public float airburstDist = 33;

        protected override bool IsTargetReached()
        {
            // Also triggers early, once core.distToInitPos falls to airburstDist or below.
            return base.IsTargetReached() || core.distToInitPos <= airburstDist;
        }

        public override void OnHitRoll(bool isHit, float mos)
        {
            base.OnHitRoll(isHit, mos);

            // Added after the base snaps to the ground, so the aim point ends airburstDist + 5
            // above the ground; for example, 33 + 5 = 38.
            core.initialTargetPosition += Vector3.up * (airburstDist + 5);
        }
    }
}
