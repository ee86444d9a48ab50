/*
 * Assigns veterancy levels to platoons based on how much platoon price has been spent so far. The
 * constructor pre-rolls 500 stages, one every 100 budget points, from the given percentages.
 * Assign then adds each platoon's price and looks up the stage whose threshold is first above the
 * running total. Non-additive calls restart from zero, while additive calls continue along the
 * same pre-rolled sequence.
 */
using meldefen.Regiments.Platoons;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace meldefen.Regiments
{
    public class VeterancyAssigner
    {
        /// <summary>
        /// The indices are read as 0 for Tested, 1 for Veteran and 2 for Elite, so the array needs
        /// at least three entries.
        /// </summary>
        protected float[] vetPercentages;

        protected float budgetUsed;
        protected List<VeterancyDistribLevel> vetDistrib;

        public VeterancyAssigner(float[] vetPercentages)
        {
            this.vetPercentages = vetPercentages;

            vetDistrib = new List<VeterancyDistribLevel>();

            // pregenerate veterancy roll-out stages
            for (int i = 0; i < 500; i += 1)
            {
                var roll = RollVeterancy();
                // Stage i has threshold i × 100, so stage 0 (threshold 0) is never chosen for a
                // non-negative budget.
                vetDistrib.Add(new VeterancyDistribLevel(i * 100, roll ));
            }    
        }

        

        public void Assign(List<PlatoonCore> plts, bool isAdditive = false)
        {
            if(!isAdditive)
            budgetUsed = 0;

            for (int i = 0; i < plts.Count; i += 1)
            {
                // The price is added before the lookup, so a platoon's own price affects its
                // level. Example: a running total of 250 selects the stage with threshold 300.
                budgetUsed += plts[i].parameters.price;

                var vetLevel = GetCurrentDistribLevel().level;

                plts[i].experience.SetLevel(vetLevel);
            }
        }

        

        eVeterancy RollVeterancy()
        {
            // Each tier draws a fresh random value and checks Elite first, so the lower tiers are
            // only tried after the higher ones fail.
            if (UnityEngine.Random.value < vetPercentages[2])
                return eVeterancy.Elite;
            if (UnityEngine.Random.value < vetPercentages[1])
                return eVeterancy.Veteran;
            if (UnityEngine.Random.value < vetPercentages[0])
                return eVeterancy.Tested;
            else
                return eVeterancy.Regular;
        }

        VeterancyDistribLevel GetCurrentDistribLevel()
        {
            for (int i = 0; i < vetDistrib.Count; i += 1)
            {
                if (budgetUsed < vetDistrib[i].budgetThreshold)
                    return vetDistrib[i];
            }

            // A running total of 49,900 or more matches no stage and throws.
            throw new UnityException("Veterancy Distribution Exception: Out-of-bounds budget");
        }

        protected class VeterancyDistribLevel
        {
            public float budgetThreshold;
            public eVeterancy level;

            public VeterancyDistribLevel(float budgetThreshold, eVeterancy level)
            {
                this.budgetThreshold = budgetThreshold;
                this.level = level;
            }
        }
    }
}
