/*
 * Scores how worth attacking and how threatening a target is to a given platoon. Both scores start
 * from closeness and then add or subtract fixed amounts by target kind and retreat state; the
 * attack score also counts attack angle. Each returns early with fixed values in some cases. Only
 * identified platoon targets get the display-type adjustments.
 */
using UnityEngine;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Aircraft;
using meldefen.Regiments.Projectiles;

namespace meldefen.Regiments
{
    public class TargetEvaluator
    {
        // Note: Do not call GetThreatRating() in sort because it will be subject
        // to change while the list is still being sorted which will throw off the output

        public TargetEvaluator()
        {
        }

        /// <summary>
        /// Higher is more worth attacking. Example: an identified armored platoon 350 units away,
        /// attacked from the rear, scores 100 + 45 + 100 = 245.
        /// </summary>
        public float GetAttackDesirabilityRating(PlatoonCore platoon, ITargetable target)
        {
            float rating = 0;

            // Checked first, so the priority target scores 1500 even if it is an evacuating
            // aircraft or out of sight.
            if (target == platoon.ai.priorityTarget)
                return 1500;

            AirUnitCore air = target as AirUnitCore;
            if (air != null)
            {
                if (air.isEvacing)
                    return -100;

                return 1000;
            }

            float dist = WPUtils.HorizontalDistance(platoon.positionXZ, target.GetPosition());
            // Mathf.Lerp clamps its fraction, so the closeness bonus falls from 200 at 0 units to
            // 100 at 350 and stays at 0 from 700 onward.
            rating += Mathf.Lerp(200, 0, dist / 700);

            // Platoon is a tgt
            PlatoonCore tgtPlt = target as PlatoonCore;
            if (tgtPlt != null)
            {
                // Should never occur because the SeekAttackTargets condition should 
                // check visibility before being called. Although it never hurts to
                // double-check.
                if (!platoon.vision.HasLOS(tgtPlt))
                    return -100;

                eHitDirection shotDir = ProjectileQueries.DetermineShotDirection(platoon, tgtPlt);
                if (shotDir == eHitDirection.Side) rating += 33;
                if (shotDir == eHitDirection.Rear) rating += 45;
                // The largest total a platoon can reach is 200 + 45 + 250 = 495, so a retreating
                // platoon scores at most -5.
                if (tgtPlt.isRetreating) rating -= 500;

                if (tgtPlt.status.identifiedStatus.ident != eIdentification.None)
                {
                    switch (tgtPlt.displayType)
                    {
                        case eDisplayType.Armored:
                            rating += 100;
                            break;
                        case eDisplayType.ReconHelo:
                        case eDisplayType.TransportHelo:
                        case eDisplayType.AtkHelo:
                            rating += 50;
                            // Anti-air platoons rate helicopters at 250 in total, the largest type
                            // bonus.
                            if (platoon.parameters.isAA == true)
                                rating += 200;
                            break;

                        case eDisplayType.Artillery:
                        case eDisplayType.Mortar:
                        case eDisplayType.MLRS:
                            rating -= 50;
                            break;

                        case eDisplayType.Supply:
                        case eDisplayType.MDTransport:
                        case eDisplayType.SupplyHelo:
                            rating -= 100;
                            break;
                    }
                }
            }

            return rating;
        }

        /// <summary>
        /// Higher means a bigger danger to this platoon. Aircraft, platoons that are out of sight
        /// or retreating, and identified support types all return -1000, below any score reached by
        /// other paths.
        /// </summary>
        public float GetThreatRating(PlatoonCore platoon, ITargetable target)
        {
            float rating = 0;

            if (target is AirUnitCore)
                return -1000;

            float dist = WPUtils.HorizontalDistance(platoon.positionXZ, target.GetPosition());
            rating += Mathf.Lerp(200,0, dist / 700);

            PlatoonCore tgtPlt = target as PlatoonCore;

            if (tgtPlt != null)
            {
                // Should never occur because the SeekTargets condition should 
                // check visibility before being called. Although it never hurts to
                // double-check.
                if (!platoon.vision.HasLOS(tgtPlt) || tgtPlt.isRetreating)
                    return -1000;

                if (tgtPlt.status.identifiedStatus.ident != eIdentification.None)
                {
                    rating += tgtPlt.isSlave ? 10 : 0;

                    switch (tgtPlt.displayType)
                    {
                        case eDisplayType.Mechanized:
                        case eDisplayType.Motorized:
                        case eDisplayType.Recon:
                        case eDisplayType.ReconHelo:
                        case eDisplayType.Command:
                        case eDisplayType.Engineer:
                            // These types keep only the distance score, plus 10 if isSlave is set.
                            break;

                        case eDisplayType.Armored:
                            rating += 50;
                            break;

                        case eDisplayType.AntiTank:
                            rating += 50;
                            break;

                        case eDisplayType.AtkHelo:
                            rating += 50;
                            break;

                        case eDisplayType.Artillery:
                        case eDisplayType.MLRS:
                        case eDisplayType.Supply:
                        case eDisplayType.Mortar:
                        case eDisplayType.SAM:
                        case eDisplayType.MDTransport:
                        case eDisplayType.SupplyHelo:
                            // Returns rather than subtracting, so the distance bonus is dropped as
                            // well.
                            return -1000;

                        case eDisplayType.AntiAir:
                            rating -= 50;
                            break;
                    }
                }
            }

            return rating;
        }
    }
}
