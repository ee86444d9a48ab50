/*
 * Configures a targeted air strike for a spawned aircraft. Setup links the package, arms the
 * aircraft, chooses a primary target and an optional scatter target, and hands both to the attack
 * controller. Target choice either picks a random enemy aircraft near the aim point, or filters
 * platoons within searchRadius and takes the highest one by StrikeTargetComparer's rating. When no
 * platoon qualifies, it falls back to a point target around the aim point. The rating adds points
 * for unit count, identified value and closeness, and subtracts for cover and for same-side units.
 */
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Platoons;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.Aircraft
{
    [CreateAssetMenu(menuName = "Gameplay/TacAid/Targeted AirPackage Parameters")]
    public class TargetedAirPackageParameters : StrikeAirPackageParametersBase
    {
        [Range(0, 500)]
        public float searchRadius = 100;
        public bool searchAir;
        public bool searchLand = true;
        public bool searchHelos;
        public float landPriorityMod;
        public float heloPriorityMod = -150;
        public bool noFriendlyFire;
        public bool scatters;
        public FloatRange scatterRange = new FloatRange(50, 100);

        public override float affectedArea => searchRadius;

        public override void Setup(Vector3 targetPosition, AirUnitCore airUnit)
        {
            airUnit.airPackageParameters = this;
            airUnit.weapons.AddWeapons(weapons);

            ITargetable target = GetTarget(targetPosition, airUnit);
            // With scatters off, both targets are the same object, so suppression in
            // AirUnitAttackController leaves the aim unchanged.
            ITargetable scatterTarget = scatters
                ? new PointTarget(targetPosition.RandomizeCircular(scatterRange.floor, scatterRange.ceil), eTargetType.TacAidTarget)
                : target;

            airUnit.attack.SetTarget(target, scatterTarget);
            airUnit.movement.targetPointYOffset = targetPointHeightOffset;
        }

        private ITargetable GetTarget(Vector3 targetPos, AirUnitCore airUnit)
        {
            eSides ourSide = airUnit.side;

            // An air search returns straight away and skips the platoon filters below; GetRandom
            // picks among enemy aircraft in range that are not evacuating.
            if (searchAir)
            {
                eSides enemySide = DiplomacyUtils.GetOppositeSide(ourSide);
                return GameQueries.airUnits
                    .Where(a => a.side == enemySide && a.position.XZDistTo(targetPos) <= searchRadius && !a.isEvacing)
                    .GetRandom();
            }

            // Only spotted platoons or platoons on our own side are considered; the flags below
            // then remove helicopters, ground units or friendlies.
            List<PlatoonCore> candidates = GameQueries.GetAllPlatoons()
                .Where(plt => plt.DistanceTo(targetPos) <= searchRadius && (plt.IsSpotted() || ourSide == plt.side))
                .ToList();

            if (!searchHelos)
                candidates.RemoveAll(plt => plt.parameters.isHelicopter);
            if (!searchLand)
                candidates.RemoveAll(plt => !plt.parameters.isHelicopter);
            if (noFriendlyFire)
                candidates.RemoveAll(plt => plt.side == ourSide);

            if (candidates.Count > 0)
            {
                // Ratings are measured from a point jittered using a third of searchRadius, and
                // Sort is ascending, so Last returns the highest rating.
                var comparer = new StrikeTargetComparer(targetPos.RandomizeCircular(searchRadius * 0.33f), searchRadius, airUnit.caller, landPriorityMod, heloPriorityMod);
                candidates.Sort(comparer);
                return candidates.Last();
            }

            // With no candidate, the strike falls back to a randomized PointTarget that uses 0.4
            // and 1.2 times searchRadius as the RandomizeCircular bounds.
            return new PointTarget(targetPos.RandomizeCircular(searchRadius * 0.4f, searchRadius * 1.2f), eTargetType.TacAidTarget);
        }

        private class StrikeTargetComparer : IComparer<PlatoonCore>
        {
            private Vector3 targetPos;
            private Commander caller;
            private float searchRadius;
            private float heloMod;
            private float landMod;

            public StrikeTargetComparer(Vector3 targetPos, float searchRadius, Commander caller, float landMod, float heloMod)
            {
                this.targetPos = targetPos;
                this.searchRadius = searchRadius;
                this.caller = caller ?? throw new ArgumentNullException(nameof(caller));
                this.landMod = landMod;
                this.heloMod = heloMod;
            }

            public int Compare(PlatoonCore tgtA, PlatoonCore tgtB)
            {
                float ratingA = GetTargetRating(tgtA);
                float ratingB = GetTargetRating(tgtB);
                return ratingA.CompareTo(ratingB);
            }

            private float GetTargetRating(PlatoonCore plt)
            {
                // Example: 4 units give 40, and cover defense 2 removes 10. An identified platoon
                // with price 200 and maxUnitCount 4 adds 25, and sitting 50 units away within a
                // radius of 100 adds 17.5. That makes 72.5 before the side and slave terms.
                float rating = plt.unitCount * 10;
                rating -= plt.modifiers.GetModifierValue(eModifierType.CoverDefense) * 5;

                if (plt.parameters.isHelicopter)
                    rating += heloMod;
                if (!plt.parameters.isHelicopter)
                    rating += landMod;

                if (plt.isIdentified)
                    rating += Mathf.Lerp(0, 50, plt.parameters.price / plt.parameters.maxUnitCount / 100f);

                // Distance is measured to the jittered point, so it can exceed searchRadius, in
                // which case this bonus is 0.
                rating += Mathf.Lerp(35, 0, plt.DistanceTo(targetPos) / searchRadius);
                rating += plt.side == caller.side ? -25 : 0;
                rating += plt.isSlave ? 10 : 0;
                return rating;
            }
        }
    }
}
