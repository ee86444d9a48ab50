/*
 * Strike targeter for obscurant tactical aids that aims only at dug-in anti-tank or armored
 * threats.
 */
using System.Linq;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.TacAids;
using UnityEngine;
using static meldefen.Regiments.TacAids.TacAidParametersBase;

namespace meldefen.Regiments.AI.Skitter
{

    public class ObscurantsTargeter : StrikeTargeter
    {
        public ObscurantsTargeter(SkitterAI skitter, eTA_AIFlags validTAFlags) : base(skitter, validTAFlags)
        {
            // Reluctance is 4, against the base strike's 1, and is passed on in every proposal.
            this.reluctanceMod = 4;
        }
        protected override PlatoonCore TryGetRandomTarget()
        {
            PlatoonCore target = null;
            SwarmAI swarm = this.skitter.swarmLister.swarms.GetRandom();

            if (swarm != null)
            {
                // Picks a random valid report rated above 0.8 whose platoon is in a prepared or
                // hasty trench; with no swarm, or no match, the result is null and no proposal is
                // made.
                target = swarm.threats.reports.Where(r => r.isValid && r.Rating > 0.8f && (r.threatPlatoon.trench.state == eTrenchState.Prepared || r.threatPlatoon.trench.state == eTrenchState.Hasty) && (r.threatPlatoon.displayType == eDisplayType.AntiTank || r.threatPlatoon.displayType == eDisplayType.Armored)).GetRandom()?.threatPlatoon;
            }
            return target;
        }
    }
}
