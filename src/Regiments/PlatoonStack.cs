using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Units;
using meldefen.Regiments.SaveStates;

namespace meldefen.Regiments
{
    /// <summary>
    /// Stack for a single platoon; only one platoon from it can be active at a time.
    /// </summary>
    public class PlatoonStack : StackBase
    {
        public override int remainingTotalUnits => remainingStackUnits + (isPltActive ? platoon.unitCount : 0);
        // constructor

        /// <summary>
        /// Constructor.
        /// Do not call to restore stack state. Use Init() after constructor instead.
        /// </summary>
        /// <param name="indexInTF">This Stack's index within originating TaskForce. Used for generating callsigns.</param>
        /// <param name="pltArticle">Platoon article with parameters and overrides</param>
        public PlatoonStack(int indexInTF, PlatoonArticle pltArticle, TaskForce taskForce)
        {
            Construct(indexInTF, pltArticle, taskForce);
        }
        //------------------------------------/
        //           Public methods           /
        //------------------------------------/
        public void SetActivePlatoon(PlatoonCore activePlt)
        {
            isPltActive = true;
            platoon = activePlt;
        }
        /// <summary>
        /// In this order: check validity of platoon (return if invalid), rebuild ammo, reset tac nums and processing remaining units.
        /// Check removal to only trigger on last catch!
        /// </summary>
        /// <param name="plt"></param>
        /// <param name="eolState"></param>
        public override void ProcessPlatoonRemoval(PlatoonCore plt, ePltEOLState eolState)
        {
            // don't bother being reactive to platoons that aren't from this artcile
            if (plt.stack != this) return;

            // processing that occurs regardless
            isPltActive = false;
            // Cleared before the rest of the processing so the stack becomes purchasable again as
            // soon as its timer allows.
            platoon = null; // release plt ref immediately

            // set death callsign back in place again
            int casualties = Mathf.Max(0, plt.maxUnitCount - plt.unitCount);
            // Same wraparound as the company stack: the counter stays between 1 and 98.
            tacNumCounter = Mathf.Max(1, (tacNumCounter + casualties) % 99);

#pragma warning disable IDE0029
            //heli machine guns and heavy artillery skip the hassle of repairing ammo
            float carriedAmmo01 = (plt.parameters.isHeavyArtillery || plt.parameters.isHelicopter) ? plt.ammo.ammo01 : Mathf.Max(0.33f, plt.ammo.ammo01);
            // Unlimited stacks and undeployed platoons come back fully supplied. Otherwise ammo
            // carries over, floored at a third except for heavy artillery and helicopters, which
            // keep the exact fraction.
            ammo01 = !isAmmoLimited || eolState == ePltEOLState.Undeployed ? 1 : carriedAmmo01;
#pragma warning restore IDE0029

            switch (eolState)
            {
                case ePltEOLState.Undeployed:
                    blockTimer.ForceFinish();

                    this.stackXPLevel = NullChecks.isNotNull(plt) ? plt.experience.XPLevel : this.initXPLevel;

                    // return unit if limited
                    if (isLimited)
                    {
                        remainingStackUnits += plt.unitCount; // removed platoons may not be deleted, that's why we done this explicitly
                    }
                    break;

                case ePltEOLState.Removed:
                    blockTimer.ForceFinish();
                    this.stackXPLevel = NullChecks.isNotNull(plt) ? plt.experience.XPLevel : this.initXPLevel;
                    break;

                case ePltEOLState.Retreated:
                    blockTimer.Start(retreatBlock * taskForce.commander.repairTimeMult);
                    this.stackXPLevel = plt.experience.XPLevel;

                    // return unit if limited
                    if (isLimited)
                    {
                        remainingStackUnits += plt.unitCount;
                    }
                    break;
                case ePltEOLState.Destroyed:
                    // Price 50 gives Lerp(60,120,0.25) = 75 seconds before the repair multiplier;
                    // prices of 200 and above cap at 120.
                    blockTimer.Start(Mathf.Lerp(deathBlockMin, deathBlockMax, price / 200f) * taskForce.commander.repairTimeMult);

                    if (remainingStackUnits == 0)
                    {
                        this.stackXPLevel = eVeterancy.Regular;
                    }
                    else
                    {
                        this.stackXPLevel = (eVeterancy)Mathf.Clamp((int)plt.experience.XPLevel - 1, 0, 3);
                    }
                    break;

            }
        }

        protected override void UnitRemovedHandler(UnitCore victim, UnitDeathEventData uded)
        {
            if (uded == null) return;
            if (victim.platoon.stack == this)
            {
                unitsLost++;
            }
            else
            {
                // add kill record if possible, only from own plt though!
                if (uded.killer != null && uded.killer == platoon) // short circuit if killer is null...
                {
                    KillRecord r = killRecords.Find((r) => r.plt == victim.platoon.parameters);
                    if (r == null)
                    {
                        r = new KillRecord() { plt = victim.platoon.parameters, count = 0 };
                        killRecords.Add(r);
                    }
                    r.count++;
                }
            }
        }
    }
}
