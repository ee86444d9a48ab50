/*
 * Chooses a platoon to illuminate, and only at night. It picks one random combat swarm of this
 * skitter and gives up if any roach in it has thermal night vision. Otherwise it returns the
 * threat platoon of a random valid report with a danger rating above 1. That platoon must be
 * attacking, not in the nonRotMove status, and shown as anti-tank, mechanized or armoured. It
 * returns null if no swarm or report matches.
 */
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.Platoons;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.TacAids
{
    public class IllumTargeter : StrikeTargeter
    {
        public IllumTargeter(SkitterAI skitter, TacAidParametersBase.eTA_AIFlags validTAFlags) : base(skitter, validTAFlags)
        {
            // Reluctance modifier applied when this aid is called.
            this.reluctanceMod = 1f;
        }

        protected override PlatoonCore TryGetRandomTarget()
        {
            if (GameQueries.isNight == false) return null;

            PlatoonCore target = null;
            var combatSwarm = this.skitter.swarmLister.swarms
                .Where(s => s.swarmType == eSwarmType.Combat)
                .GetRandom();

            if (combatSwarm != null)
            {
                if (combatSwarm.roachLister.roaches.Exists(r => r.platoon.parameters.unitParameters.nightVision == eNightVision.Thermal))
                    return null;

                var matchingReport = combatSwarm.threats.reports
                    .Where(r => r.isValid && r.DangerRating > 1 &&
                        r.threatPlatoon.status.attackingStatus.isActive && 
                        !r.threatPlatoon.status.nonRotMoveStatus.isActive &&
                        (
                            r.threatPlatoon.displayType == eDisplayType.AntiTank || 
                            r.threatPlatoon.displayType == eDisplayType.Mechanized || 
                            r.threatPlatoon.displayType == eDisplayType.Armored
                        ))
                    .GetRandom();
                target = matchingReport?.threatPlatoon;
            }

            return target;
        }
    }
}
