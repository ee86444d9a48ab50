/*
 * Turns time spent in a refit zone into health and ammo recovery paid for with points. OnRefitStep
 * prices each step from the platoon's parameters, takes the points from the zone's supply module
 * or the player's pool, and scales recovery by the fraction actually paid. GetAmmoCost prices an
 * ammo gap at the same rate, so the two agree.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.GUI;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Platoons.Modules;
using UnityEngine;


namespace meldefen.Regiments.Zones
{
    /// <summary>
    /// This zone most resembles the 'old' post-system.
    /// Keep updating regiments so they recover from losses.
    /// </summary>
    public class RefitZone : GameplayZoneBase
    {
        #region Cost consts

        public const float ConsumptionBase = 3f;
        public const float ArtyConsumptionMult = 2f;

        public static readonly FloatRange ConsumptionPriceMod = new FloatRange(0.7f, 1.2f);
        public static readonly FloatRange ConsumptionPriceRange = new FloatRange(50f, 150f);

        public const float hpFracPerSecond = 0.02f;
        public const float ammoFracPerSecond = 0.04f;

        #endregion

        public float refitSpeedModifier = 1f;
        public PlatoonSupplyModule pltSupply;

        protected override void RegisterWithManager()
        {
            ZoneManager.active.refitZones.Add(this);
        }

        protected override void UnregisterWithManager()
        {
            ZoneManager.active.refitZones.Remove(this);
        }

        public void OnRefitStep(PlatoonCore plt, float deltaT, out bool hasRefitPoints, out float hpVal,
            out float ammoVal)
        {
            // Points owed for this step are the price modifier times ConsumptionBase per second;
            // for example, modifier 1 and deltaT 0.5 give 1.5.
            float cost = GetPriceMod(plt.parameters) * ConsumptionBase * deltaT;

            float consumed;
            if (NullChecks.isNotNull(pltSupply))
            {
                pltSupply.TryConsumeRefitPoints(plt, cost, out consumed);
            }
            else if (plt.isPlayerPlatoon)
            {
                GameQueries.activePlayer.supplyPoints.TryConsumeSupplyPoints(cost, out consumed);
            }
            else
            {
                // A platoon that has no supply module and is not the player's refits at the full
                // rate without paying anything.
                consumed = cost;
            }

            hasRefitPoints = consumed > 0;
            // This avoids dividing by zero when a step costs nothing, in which case nothing is
            // restored. Paying 0.75 of a 1.5 cost gives 0.5.
            var paidFrac = (cost <= 0) ? 0f : consumed / cost;

            // Continuing that example with deltaT 0.5, health rises by 0.005 and ammo by 0.01.
            hpVal = paidFrac * hpFracPerSecond * deltaT;
            ammoVal = paidFrac * ammoFracPerSecond * deltaT;
        }

        private static float GetPriceMod(PlatoonParameters pltParams)
        {
            float costMod = ConsumptionPriceMod.Lerp(ConsumptionPriceRange.InverseLerp(pltParams.price));
            if (pltParams.isHeavyArtillery)
            {
                costMod *= ArtyConsumptionMult;
            }

            return costMod;
        }

        public static float GetAmmoCost(PlatoonParameters pltParams, float diff01)
        {
            // This is the seconds of refit the gap needs times the points per second. A gap of 0.2
            // takes 5 seconds and costs 15 points before the modifier.
            float baseAmmoCost = diff01 / ammoFracPerSecond * ConsumptionBase;
            float costMod = GetPriceMod(pltParams);
            return baseAmmoCost * costMod;
        }
    }
}
