/*
 * Holds a projectile's authored weapon stats and the figures derived from them, and rolls whether
 * a shot hits. RollHit calls DetermineHit, which passes the base accuracy through ModifyAccuracy's
 * chain of shooter, distance and target modifiers, clamps it and compares it with a 0–100 roll.
 * RollHit then stores the arty dispersion multiplier that accuracyToArtyOffset reads, so that
 * radius reflects the latest roll. The remaining properties turn timings into a rate of fire and
 * scale ranges by the global range settings.
 */
using System;
using UnityEngine;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.Projectiles
{
    [ExecuteInEditMode]
    public class ProjectileValues : ProjectileBaseClass
    {
        [Range(5, 100)] [Header("Accuracy")] [Space(5)]
        public float accuracy = 50;
        public eStabilizerRating stabilizer = eStabilizerRating.Stab20;
        [Range(0.1f, 2f)]
        public float antiAirMult = 1f;
        [Range(-1f, 1f)]
        public float boidTargetChanceMod = 0f;

        [Range(1f, 8f)]
        public float accuracyDistanceMultiplier = 2f;

        public bool isIndirect;
        public bool isEmplaceType;

        public bool isAffectedByECM;
        public bool ignoresCover;

        [Range(1, 50)] [Header("Timings")] [Space(5)]
        public int burstLength = 1;

        [Range(0.01f, 30)]
        public float inBurstDelay;
        [Range(0, 90)]
        public float aimingTime = 1f;

        public bool displayAimingIndicator;

        [Range(0.05f, 90)]
        public float reloadTime;
        [Range(0, 90)]
        public float coyDelay = 3f;

        public float delayDivAtAssault = 1f;

        public float vsMechMult = 1f;

        [Header("Ranges")][Space(5)]
        public float maxRange = 500f;
        public float minRange = 0f;

        public float noiseValue = 100f;
        [Header("Misc")][Space(5)]
        [Range(0f, 2f)]
        public float ammoCost;

        public bool avoidNegativeTRTargets = false;


        private bool isMinRangeInvalid { get { return minRange >= 300f; } }

        public string InfoBoxMessage
        {
            get { return "Arty offset: " + accuracyToArtyOffset.ToString("0.0"); }
        }

        public float accuracyToArtyOffset
        {
            // Higher accuracy shrinks the arty miss radius: accuracy 100 gives the minimum radius
            // and 50 the midpoint, both scaled by the last target's dispersion.
            get { return Mathf.Lerp(GLOBALS.MAX_ARTY_MISS_RADIUS * artyOffsetMult, GLOBALS.MIN_ARTY_MISS_RADIUS * artyOffsetMult, accuracy / 100f); }
        }
        public string rofstr
        {
            // Shows one decimal for rates of 10 or less and none above.
            get { return "ROF: " + rof.ToString("0" + (rof <= 10 ? ".0 " : " ")) + "rpm"; }
        }
        private float delaysTotal { get { return (burstLength * inBurstDelay) + reloadTime + coyDelay; } }
        public float rof
        {
            // Rounds per minute over a full cycle of burst, reload and coy delay. Burst 3,
            // in-burst delay 0.2, reload 4 and coy delay 3 give 180 / 7.6, about 23.7 rpm; a
            // non-positive total is treated as 0.1 seconds.
            get { return (60f * burstLength) / (delaysTotal <= 0f ? 0.1f : delaysTotal); }
        }

        public float modMaxRange { get { return maxRange * GLOBALOVERRIDES.RANGE_MOD + 0f; } }
        public float modMinRange { get { return minRange * GLOBALOVERRIDES.RANGE_MOD; } }
        public float displayMaxRange { get { return maxRange * GLOBALS.FAKE_RANGE_SCALING; } }
        public float displayMinRange { get { return minRange * GLOBALS.FAKE_RANGE_SCALING; } }

        public float accuracyOTM { get { return accuracy * GetStabilizerModifier(); } }


        protected float artyOffsetMult = 1f;


        public bool isStaticWeapon { get { return isEmplaceType || stabilizer == eStabilizerRating.StaticOnly; } }


        #region HIT CHECKS
        public void RollHit(ProjectileAssignment assignment, bool isTargetValid, out bool isHit, out float hitMoS)
        {
            // An invalid target is always a miss with a margin of 0.
            hitMoS = 0f;
            if (isTargetValid)
                isHit = DetermineHit(assignment, out hitMoS);
            else
                isHit = false;


            // Reset on every roll, so a dispersion modifier only comes from an arty target of this
            // shot.
            artyOffsetMult = 1f;
            if (isTargetValid)
            {
                ArtyTarget artyTarget = assignment.target as ArtyTarget;
                if (artyTarget != null)
                    artyOffsetMult = artyTarget.dispersionModifier;
            }
        }
        protected virtual bool DetermineHit(ProjectileAssignment assignment, out float mos)
        {
            float accuracy = this.accuracy;
            ModifyAccuracy(ref accuracy, assignment);
            // Clamping to at least 1 means that even accuracy zeroed by cover or ECM leaves about
            // a 1% hit chance.
            accuracy = Mathf.Clamp(accuracy, 1f, 100f);

            // Margin of success: accuracy 70 and a roll of 45 give 25, a hit. RAMBO_MODE adds 80
            // for the active player's shots.
            mos = accuracy - UnityEngine.Random.Range(0f, 100f);

            if (GLOBALOVERRIDES.RAMBO_MODE && assignment.caller == GameQueries.activePlayer)
                mos += 80f;

            return mos >= 0f;
        }

        protected void ModifyAccuracy(ref float accuracy, ProjectileAssignment assignment)
        {
            ITargetable target = assignment.target;
            // Without a target, the accuracy is left unchanged.
            if (target.IsNull()) return;

            PlatoonCore shooter = assignment.shooter;
            bool shooterIsNull = shooter.IsNull();
            if (!shooterIsNull)
            {
                accuracy += shooter.modifiers.GetModifierValue(eModifierType.FlatAccuracy) * 100f;
                accuracy *= shooter.modifiers.GetModifierValue(eModifierType.MultAccuracy) * GLOBALOVERRIDES.ACCURACY_MOD;

                // Moving without rotation applies the stabilizer factor; ratings without a listed
                // factor, such as StaticOnly, give 0.
                if (shooter.status.nonRotMoveStatus.isActive)
                    accuracy *= GetStabilizerModifier();
            }

            float targetDistance = Vector3.Distance(core.spawnPosition._XZ(), target.GetPosition()._XZ());
            // Within 50 units the distance fraction is 0 and the full multiplier applies; at
            // modMaxRange it reaches 1. With multiplier 2, a target at half range gets 1.5, and
            // beyond maximum range Lerp clamps the result to 1.
            float distFrac = targetDistance <= 50f ? 0f : targetDistance / modMaxRange;
            float distanceMod = Mathf.Lerp(1f, accuracyDistanceMultiplier, 1f - distFrac);
            accuracy *= distanceMod;

            PlatoonCore targetAsPlt = target as PlatoonCore;
            if (targetAsPlt != null)
            {
                accuracy *= GetIdentificationModifier(targetAsPlt.status.identifiedStatus.ident);

                if (targetAsPlt.parameters.isHelicopter)
                    accuracy *= antiAirMult;

                if (GameQueries.isNight && !shooterIsNull)
                    accuracy *= GetNightModifier(shooter, targetAsPlt, targetDistance);

                if (!ignoresCover)
                {
                    // Cover and ECM are rolled separately, and each can zero accuracy outright. A
                    // target within 50 units sees only a third of its cover because distFrac is 0.
                    float coverMod = ProjectileQueries.CalculateCoverMod(core.spawnPosition, targetAsPlt, distFrac);
                    if ((UnityEngine.Random.value < coverMod))
                        accuracy = 0f;
                }

                if (isAffectedByECM)
                {
                    float ecmChance = Mathf.Clamp(targetAsPlt.GetModifierValue(eModifierType.ECMDefense) - 1f, 0f, 0.95f);
                    if ((UnityEngine.Random.value < ecmChance))
                        accuracy = 0f;
                }
            }

        }

        private float GetNightModifier(PlatoonCore shooter, PlatoonCore targetAsPlt, float range)
        {
            if (IlluminationManager.active.isPointIlluminated(targetAsPlt.GetPosition()))
                return 1f;

            float maxVisDist = 100f;
            switch (shooter.parameters.unitParameters.nightVision)
            {
                case eNightVision.None:
                    maxVisDist = 100f;
                    break;
                case eNightVision.Basic:
                    maxVisDist = 250f;
                    break;
                case eNightVision.Advanced:
                    maxVisDist = 350f;
                    break;
                case eNightVision.Thermal:
                    maxVisDist = 500f;
                    break;
            }

            // Unlit targets lose accuracy linearly from 50 units out to the shooter's night vision
            // range, bottoming out at 0.8 at and beyond it. For example, Basic vision at 150 units
            // gives 0.9.
            float visT = Mathf.InverseLerp(50f, maxVisDist, range);
            return Mathf.Lerp(1f, 0.8f, visT);
        }

        private float GetStabilizerModifier()
        {
            switch (stabilizer)
            {
                case eStabilizerRating.Stab100:
                    return 1f;
                case eStabilizerRating.Stab80:
                    return 0.8f;
                case eStabilizerRating.Stab60:
                    return 0.6f;
                case eStabilizerRating.Stab40:
                    return 0.4f;
                case eStabilizerRating.Stab20:
                    return 0.2f;
                default:
                    return 0f;
            }
        }

        private float GetIdentificationModifier(eIdentification ident)
        {
            switch (ident)
            {
                case eIdentification.Type:
                    return 0.9f;
                case eIdentification.None:
                    return 0.8f;
                default:
                    return 1f;
            }
        }
        #endregion
    }
}
