/*
 * Stateless combat math for projectiles: armour piercing at range and warhead choice, penetration
 * chance and roll, the chance to aim at dismounted troops, hit direction from facing, cover chance
 * and area damage reduction. The functions are independent of each other, except that
 * CalculateCoverMod reuses DetermineShotDirection.
 */
using System;
using UnityEngine;

using meldefen.Regiments.Platoons;
using meldefen.Regiments.Projectiles.Warheads;

namespace meldefen.Regiments.Projectiles
{
    public static class ProjectileQueries
    {
        /// <summary>
        /// Picks the direct warhead with more AP at this range. Non-direct or missing warheads
        /// count as 0 and ties go to the hard warhead, so the result is null when the hard slot
        /// holds no direct warhead and the soft one does not win.
        /// </summary>
        public static DirectWarhead GetBestWarhead(this ProjectileCore projectile, float range)
        {
            DirectWarhead soft = projectile.warheads.softWarhead as DirectWarhead;
            DirectWarhead hard = projectile.warheads.hardWarhead as DirectWarhead;

            int softAP = soft == null ? 0 : APAtRange(projectile, soft, range);
            int hardAP = hard == null ? 0 : APAtRange(projectile, hard, range);

            if (softAP > hardAP)
                return soft;

            return hard;
        }

        public static int APAtRange(this ProjectileCore projectile, float range)
        {
            return Mathf.Max(APAtRange(projectile, projectile.warheads.softWarhead, range), APAtRange(projectile, projectile.warheads.hardWarhead, range));
        }
        public static int APAtRange(ProjectileCore projectile, AbstractWarhead warhead, float range)
        {
            DirectWarhead directWarhead = warhead as DirectWarhead;
            if (directWarhead == null)
                return 0;

            // AP gains one point for each DIST_PER_1AP × RANGE_MOD of distance inside modMaxRange,
            // rounded down. With modMaxRange 1000, a divisor of 100 and range 400, the gain is 6;
            // past maximum range the change is negative, and -0.5 floors to -1.
            float diff = (projectile.values.modMaxRange - range) / (GLOBALS.DIST_PER_1AP * GLOBALOVERRIDES.RANGE_MOD);
            int valueChange = Mathf.FloorToInt(diff);

            // Warheads that do not gain AP with range keep their listed value at every range.
            if (!directWarhead.GainAPWithRange)
                return directWarhead.APValue;

            return directWarhead.APValue + valueChange;
        }
            
        public static int APDifference(int AP, int armor)
        {
            return AP - armor;
        }

        public static bool DidPenetrate(int AP, int armor)
        {
            float chance = ChanceToPenetrate(AP, armor);
            return UnityEngine.Random.Range(0f, 100f) < chance;
        }

        public static float ChanceToPenetrate(int AP, int armor)
        {
            // Returns a percentage from 0 to 100; unarmoured targets are always penetrated.
            if (armor == 0) return 100f;

            int diff = APDifference(AP, armor);
            // Weapons with 2 AP or less use a steep table, where a two-point shortfall already
            // means no penetration. Stronger weapons use a gradual table; for example, AP 10
            // against armour 12 gives 15%.
            if (AP <= 2)
            {
                if (diff <= -2)
                    return 0f;

                switch (diff)
                {
                    case -1:
                        return 10f;
                    case 0:
                        return 50f;
                    case 1:
                        return 80f;
                    default:
                        return 100f;
                }
            }
            else
            {
                if (diff <= -5)
                    return 0f;

                switch (diff)
                {
                    case -4:
                        return 7f;
                    case -3:
                        return 10f;
                    case -2:
                        return 15f;
                    case -1:
                        return 20f;
                    case 0:
                        return 35f;
                    case 1:
                        return 45f;
                    case 2:
                        return 55f;
                    case 3:
                        return 65f;
                    case 4:
                        return 75f;
                    case 5:
                        return 80f;
                    case 6:
                        return 85f;
                    case 7:
                        return 90f;
                    case 8:
                        return 95f;
                    default:
                        return 100f;
                }
            }
        }


        public static bool RollToTargetDismounts(PlatoonCore platoon, ProjectileValues projValues = null)
        {
            // Only platoons in Special mode with dismounts can have them targeted. RAMBO_MODE then
            // blocks targeting before ALWAYS_TARGET_DISMOUNTS can force it.
            if (platoon.dismounts == null || platoon.mode.currentMode != ePltMode.Special)
                return false;

            if (GLOBALOVERRIDES.RAMBO_MODE)
                return false;

            if (GLOBALOVERRIDES.ALWAYS_TARGET_DISMOUNTS)
                return true;

            float dismountsTargetBase = ((float)platoon.dismounts.aliveBoidCount / (float)platoon.dismounts.totalBoidCount) * GLOBALS.DISMOUNT_TARGET_MOD;
            float dismountsMod        = platoon.modifiers.GetModifierValue(eModifierType.ChanceToTargetDismounts);

            // High accuracy settings lower the chance; with an accuracyModifier of 1.26, the
            // platoon modifier is divided by 1.2.
            if (GameQueries.advRules.accuracyModifier > 1.05f)
                dismountsMod /= GameQueries.advRules.accuracyModifier / 1.05f;

            float chance = dismountsTargetBase * dismountsMod;
            if (projValues != null)
                chance += projValues.boidTargetChanceMod * GLOBALS.DISMOUNT_TARGET_MOD;
            // Keeping the chance between 5% and 95% means the roll is never certain either way.
            chance = Mathf.Clamp(chance, 0.05f, 0.95f);

            return UnityEngine.Random.value <= chance;
        }



        public static eHitDirection DetermineHitDirection(PlatoonCore targetPlt, Quaternion hitDirection)
        {
            // Helicopters always take hits as frontal.
            if (targetPlt.parameters.isHelicopter)
                return eHitDirection.Frontal;

            return DetermineHitDirection(targetPlt.facingRotation, hitDirection);
        }
        public static eHitDirection DetermineHitDirection(Quaternion targetRot, Quaternion hitDirection)
        {
            // The angle is 180 minus the angle between facing and incoming direction. A shot
            // travelling opposite to the target's facing gives 0 and counts as frontal; one
            // travelling the same way as its facing gives 180 and counts as rear.
            return DetermineDirection(180f - Quaternion.Angle(targetRot, hitDirection));
        }

        public static eHitDirection DetermineShotDirection(Vector3 shooterPos, Vector3 targetPos, Quaternion targetRot)
        {
            Quaternion shotDir = WPUtils.LookRotation(Vector3.Normalize(targetPos - shooterPos));
            return DetermineDirection(180f - Quaternion.Angle(targetRot, shotDir));
        }
        public static eHitDirection DetermineShotDirection(PlatoonCore shooter, PlatoonCore target)
        {
            return DetermineShotDirection(shooter.GetPosition(), target.GetPosition(), target.facingRotation);
        }

        public static eHitDirection DetermineDirection(float angleOfImpact)
        {
            eHitDirection hitdir;
            if (angleOfImpact < GLOBALS.FRONTAL_ANGLE)
                hitdir = eHitDirection.Frontal;
            else if (angleOfImpact < GLOBALS.SIDE_ANGLE)
                hitdir = eHitDirection.Side;
            else
                hitdir = eHitDirection.Rear;

            return hitdir;
        }



        public static float CalculateCoverMod(Vector3 projPos, PlatoonCore targetAsPlt, float distFrac)
        {
            float cover = targetAsPlt.GetModifierValue(eModifierType.CoverDefense) - 1f;
            cover = Mathf.Clamp(cover, 0f, 0.95f);

            // Cover weight grows with the distance fraction and is full beyond 0.66, so close
            // shots see only a third of the cover. Cover 0.6 at distFrac 0.3 gives a weight of
            // about 0.4 and a result of about 0.36.
            float weight = distFrac > 0.66f ? 1f : distFrac * 1.33f;
            cover = Mathf.Lerp(cover / 3f, cover, weight);

            eHitDirection dir = DetermineShotDirection(projPos, targetAsPlt.GetPosition(), targetAsPlt.facingRotation);
            // Side shots halve the cover and rear shots ignore it. ProjectileValues uses the
            // result as the chance to zero a shot's accuracy.
            if (dir == eHitDirection.Side)
                cover /= 2f;
            else if (dir == eHitDirection.Rear)
                cover = 0f;

            if (GameQueries.advRules.HighLethality)
                cover /= 1.25f;

            return cover;
        }


        public static float GetAdjustedAreaDamage(AreaDamageParameters adp, 
            float rolledDamage, float impactDist, 
            float frontArmor, float sideArmor,
            float ADResist, float coverADResist)
        {
            float falloffMult = adp.GetDmgFalloffMod(impactDist);
            float dmgWithFalloff = rolledDamage * falloffMult;

            // Half the front armour plus the side armour plus one, divided by armorNegation and
            // never below 1. For example, front 10, side 4 and negation 2 give a divisor of 5.
            float armorDiv = ((frontArmor / 2f) + sideArmor + 1f) / adp.armorNegation;
            armorDiv = armorDiv < 1f ? 1f : armorDiv;

            float baseResult = dmgWithFalloff / armorDiv / ADResist;
            coverADResist = AdjustCoverADResistance(coverADResist, adp);

            return baseResult / coverADResist;
        }

        public static float AdjustCoverADResistance(float coverADResist, AreaDamageParameters adp)
        {
            // Only cover resistance above 1 counts. It is divided by coverNegation and floored at
            // 0, and the returned value is at least 1, so resistance 1.5 with negation 2 becomes
            // 1.25.
            float coverEffect = coverADResist - 1f;

            coverEffect /= adp.coverNegation;
            coverEffect = coverEffect < 0f ? 0f : coverEffect;

            if (GameQueries.advRules.HighLethality)
                coverEffect /= 1.25f;

            coverADResist = 1f + coverEffect;

            return coverADResist;
        }
    }
}
