/*
 * Decides each report's visibility for one platoon. UpdateReport settles aircraft, retreating
 * platoons, very close and very far targets without a ray. Otherwise it casts from a sensor height
 * above each position through its own LOSMapCaster, treats a hard block as no sight, and grades
 * the rest by comparing cast distance with a normal range and a boost range. Both ranges are
 * adjusted for target noise and stealth, cover reduction and night. Each report that stores a cast
 * refers to the one shared castResult, which always holds the latest cast.
 */
using UnityEngine;
using Unity.Jobs;
using Unity.Collections;
using meldefen.Mapping;
using Unity.Mathematics;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.Vision
{
    public class PlatoonSensor : BaseSensor, ISensor
    {
        public PlatoonCore platoon;

        protected LOSMapCaster losCaster;
        protected LOSCastResult castResult;

        protected override eSides side => platoon.side;

        protected override void Awake()
        {
            losCaster = new LOSMapCaster();
            castResult = new LOSCastResult();
            base.Awake();
        }

        private void OnDestroy()
        {
            if (losCaster.isNotNull())
            {
                losCaster.Dispose();
            }
        }

        protected virtual void OnDrawGizmos()
        {
            if (platoon.side != GameQueries.activePlayer.side)
            {
                return;
            }

            if (!platoon.isSelected)
            {
                return;
            }

            foreach (var report in reports.Values)
            {
                if (report.visibility != eVisibility.NoLOS)
                {
                    // Lerp clamps t to 0–1, so any visReduction of 1 or more draws pure green.
                    var colour = Color.Lerp(Color.red, Color.green, report.losCast != null ? report.losCast.visReduction : 0f);
                    if (NullChecks.IsNotNull(report.visEnt.spottable))
                    {
                        Visualizer.primitives(eVisType.Gizmo).Line(platoon.positionXZ, report.visEnt.spottable.GetPosition(), colour);
                    }
                }
            }
        }

        protected override void UpdateReport(VisibilityReport report)
        {
            var target = report.visEnt;

            if (report.visEnt.visType == eTargetType.Aircraft)
            {
                report.visibility = eVisibility.DirectLOS;
                report.losCast = null;
                return;
            }

            if (platoon.isRetreating)
            {
                report.visibility = eVisibility.NoLOS;
                report.losCast = null;
                return;
            }

            // Ground units sit 6 units up and helicopters at treetop level, so a flying target is
            // seen over cover.
            Vector3 sensorPos = (platoon.GetPosition().PositiveY()) + Vector3.up * GetSensorHeight(platoon);
            Vector3 targetPos = (target.spottable.GetPosition().PositiveY()) + Vector3.up * GetSensorHeight(target.spottable);

            float dist = Vector3.Distance(sensorPos, targetPos);

            // Targets that are MobilityObstacleArray use obstacleDetectionDistance instead of the
            // normal maximum range.
            float visionRange = GetMaxVisionRange(target.spottable is MobilityObstacleArray ? true : false);
            // Both distance checks use the 3D distance between the raised points, so height
            // offsets count.
            if (dist <= VisionConsts.GuaranteedVision)
            {
                report.visibility = eVisibility.DirectLOS;
                report.losCast = null;
                return;
            }

            if (dist > VisionConsts.MaxVisionLimit)
            {
                report.visibility = eVisibility.NoLOS;
                report.losCast = null;
                return;
            }

            MakeLOSCast(sensorPos, targetPos, visionRange);

            // A blocked cast is still attached to the report so its data stays inspectable.
            if (castResult.hasHardBlock)
            {
                report.visibility = eVisibility.NoLOS;
                report.losCast = castResult;
                return;
            }

            GetVisibility(target, visionRange, castResult, out var visMode);

            report.visibility = visMode;
            report.losCast = castResult;
        }

        /// <summary>
        /// A ground platoon standing at Y 12 or higher gains the hill bonus scaled by the global
        /// range modifier.
        /// </summary>
        public float GetMaxVisionRange(bool vsObstacle = false)
        {
            float result = vsObstacle ? sensorParams.obstacleDetectionDistance : sensorParams.maxVisionRange;

            if (!platoon.parameters.isHelicopter && platoon.GetPosition().y >= 12f)
            {
                result += VisionConsts.HillVisionRangeBonus * GLOBALOVERRIDES.VISRANGE_MOD;
            }

            return result;
        }

        float GetSensorHeight(ISpottable spottable)
        {
            if (spottable is not PlatoonCore plt)
            {
                return 6f;
            }

            if (!plt.parameters.isHelicopter)
            {
                return 6f;
            }

            return GLOBALS.TREETOP_FLY_LEVEL;
        }

        protected virtual void MakeLOSCast(Vector3 castFrom, Vector3 castTo, float visRange)
        {
            losCaster.CastNonAlloc(castFrom, castTo, visRange, ref castResult);
        }

        /// <summary>
        /// Builds two ranges: the normal one, and a boost of BestSensorVision that applies only
        /// when the target is already spotted. Both pass through the same two modifiers, so a zero
        /// boost can grow from target noise. Beyond both ranges gives NoLOS; beyond normal but
        /// within boost gives AssistedLOS. Example: distance 700, normal 500 and boost 800 give
        /// AssistedLOS.
        /// </summary>
        protected virtual void GetVisibility(VisibleEntity target, float visRange, LOSCastResult losCast, out eVisibility visibility)
        {
            if (GLOBALOVERRIDES.active.DisableGetVisibility)
            {
                visibility = eVisibility.DirectLOS;
                return;
            }
            float castDistance = Vector3.Distance(losCast.from, losCast.to);
            float visRangeBoost = target.spottable.IsSpotted() ? VisionConsts.BestSensorVision * GLOBALOVERRIDES.VISRANGE_MOD : 0f;


            visRange = ModifyVisionRangeByPlt(visRange, target.spottable, losCast);
            visRange = ModifyVisionRange(visRange, target.spottable, losCast);

            visRangeBoost = ModifyVisionRangeByPlt(visRangeBoost, target.spottable, losCast);
            visRangeBoost = ModifyVisionRange(visRangeBoost, target.spottable, losCast);

            if (castDistance > visRange && castDistance > visRangeBoost)
            {
                visibility = eVisibility.NoLOS;
                return;
            }
            if (castDistance > visRange && castDistance <= visRangeBoost)
            {
                visibility = eVisibility.AssistedLOS;
                return;
            }
            visibility = eVisibility.DirectLOS;
        }

        /// <summary>
        /// Applies the hedge and cover reduction, then subtracts the night penalty for an unlit
        /// target at night. The penalty is dropped when the target platoon's noise exceeds 100, and
        /// the result is clamped to 0 to BestSensorVision.
        /// </summary>
        protected virtual float ModifyVisionRange(float visRange, ISpottable target, LOSCastResult losCast)
        {
            float modRange = LOSCastUtils.GetModifiedVisRange(losCast.visReduction, losCast.hasHedge, visRange);

            bool isNight = GameQueries.isNight;

            float nightMod = 0f;
            if (isNight && !IlluminationManager.active.isPointIlluminated(target.GetPosition()))
            {
                nightMod = GetNightMod();
            }

            if (target is PlatoonCore plt && plt.status.noiseStatus.combinedValue > 100f)
            {
                nightMod = 0f;
            }

            return Mathf.Clamp(modRange - nightMod, 0, VisionConsts.BestSensorVision);
        }

        /// <summary>
        /// Noise extends the range by noise*noiseDetectMult, capped at MaxVisionLimit, and stealth
        /// then shortens it. Full stealth needs the target in cover, behind more than 1 unit of
        /// thickness, behind a hedge or flying, and not affected by an obstacle; without it stealth
        /// is capped at 75. Spotted targets lose positive stealth but keep negative. Example:
        /// stealth 30, in cover and not moving gives 80, which becomes 75 without full stealth.
        /// </summary>
        protected virtual float ModifyVisionRangeByPlt(float modVisRange, ISpottable target, LOSCastResult losCast)
        {
            if (target is PlatoonCore plt)
            {
                float noise = plt.status.noiseStatus.combinedValue;

                modVisRange += noise * sensorParams.noiseDetectMult;
                modVisRange = Mathf.Min(VisionConsts.MaxVisionLimit, modVisRange);

                bool fullStealth = (plt.mobility.isInCover || losCast.realThickness > 1f || losCast.hasHedge || plt.parameters.isHelicopter) && !plt.mobility.isAffectedByObstacle;

                float stealthMod = plt.parameters.stealthMod;
                if (plt.mobility.isInCover)
                {
                    // Cover adds 20 stealth while the nonRotMove status is active, otherwise 50.
                    stealthMod += plt.status.nonRotMoveStatus.isActive ? 20 : 50;
                }

                stealthMod += plt.modifiers.GetModifierValue(eModifierType.AdditionalStealthMeters);

                float targetStealth = fullStealth ? stealthMod : Mathf.Min(75, stealthMod);
                if (target.IsSpotted())
                {
                    targetStealth = Mathf.Min(0, targetStealth);
                }

                modVisRange -= targetStealth;
            }

            return modVisRange;
        }

        /// <summary>
        /// The penalty falls as night vision improves, from 400 with none to 50 with thermal; any
        /// unlisted value gives 0.
        /// </summary>
        float GetNightMod()
        {
            float nightMod = 0f;
            switch (platoon.parameters.unitParameters.nightVision)
            {
                case eNightVision.None:
                    nightMod = 400f;
                    break;
                case eNightVision.Basic:
                    nightMod = 200f;
                    break;
                case eNightVision.Advanced:
                    nightMod = 120f;
                    break;
                case eNightVision.Thermal:
                    nightMod = 50f;
                    break;
            }

            return nightMod;
        }
    }

}
