/*
 * Orders a platoon's candidate target records by their stored rating, and rates single targets
 * through a TargetEvaluator on behalf of the owning platoon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments.Platoons;
using static meldefen.Regiments.Platoons.PlatoonAttackController;

namespace meldefen.Regiments
{
    public class BasicTargetSorter
    {
        public PlatoonCore parentPlatoon;

        TargetEvaluator evaluator;
        TRComparer<PlatoonAttackController.TargetableRecord> comparer;

        public BasicTargetSorter(PlatoonCore parentPlatoon)
        {
            this.parentPlatoon = parentPlatoon;
            evaluator = new TargetEvaluator();
            comparer = new TRComparer<PlatoonAttackController.TargetableRecord>();
        }


        /// <summary>
        /// Sorts only the first count entries, ascending by targetRating, so the best-rated target
        /// ends at index count - 1. Ratings must already be stored in the records, since the
        /// comparer only reads them.
        /// </summary>
        public void Sort(PlatoonAttackController.TargetableRecord[] targets, int count)
        {
            Array.Sort(targets, 0, count, comparer);
        }

        /// <summary>
        /// Returns the evaluator's attack desirability rating, for example 1500 for the platoon's
        /// priority target.
        /// </summary>
        public float GetThreatRating(ITargetable target)
        {
            return evaluator.GetAttackDesirabilityRating(parentPlatoon, target);
        }

        public class TRComparer<T> : IComparer<T> where T : TargetableRecord
        {
            public int Compare(T tgtA, T tgtB)
            {
                if (tgtA.targetRating > tgtB.targetRating)
                    return 1;

                if (tgtA.targetRating == tgtB.targetRating)
                    return 0;

                else
                    return -1;
            }
        }
    }
}
