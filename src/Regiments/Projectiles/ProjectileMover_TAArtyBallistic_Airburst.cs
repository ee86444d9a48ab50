/*
 * Detonates the arty shell in the air once it is within airburstDist of the impact point, rather
 * than at zero distance.
 */
using UnityEngine;

namespace meldefen.Regiments.Projectiles
{
    public class ProjectileMover_TAArtyBallistic_Airburst : ProjectileMover_TAArtyBallistic
    {
        public float airburstDist = 33f;

        protected override bool IsTargetReached()
        {
            return core.distToInitPos <= airburstDist;
        }

    }
}
