/*
 * Builds a tactical-aid strike proposal: it chooses a random aid the skitter may use, a random
 * worthwhile enemy platoon, and the position scored best by a StrikeTargetingQuery for the aid's
 * area and time on target.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.TacAids;
using UnityEngine;
using static meldefen.Regiments.TacAids.TacAidParametersBase;

namespace meldefen.Regiments.AI.Skitter
{
    public class StrikeTargeter : TATargeterBase
    {
        protected virtual float reluctanceMod { get; set; }

        public StrikeTargeter(SkitterAI skitter, eTA_AIFlags validTAFlags) : base()
        {
            this.skitter = skitter;
            this.validTAFlags = validTAFlags;
            this.reluctanceMod = 1;
        }

        /// <summary>
        /// Returns null when no suitable aid is available or no target is found; the proposal
        /// carries the query's score as its rating.
        /// </summary>
        public override TATargetingProposal GetTargetingProposal(List<TacAidArticleInstance> taais)
        {
            TacAidArticleInstance selectedTAAI = SelectRandomTA(taais, this.validTAFlags);
            if (selectedTAAI == null)
            {
                return null;
            }

            PlatoonCore target = TryGetRandomTarget();
            if (target.IsNull()) { return null; }

            StrikeTargetingQuery stq = new StrikeTargetingQuery(skitter.side, 200, 10);
            float tot = selectedTAAI.tacAidParameters.timeOnTarget;
            StrikeQueryPosition stQueryResult = stq.GetOptimalPosition(target, selectedTAAI.tacAidParameters.affectedArea, tot);
            Vector3 position = stQueryResult.position;
            float queryValue = stQueryResult.value;

            return new TATargetingProposal(selectedTAAI, position, queryValue, this.reluctanceMod);
        }
        protected virtual PlatoonCore TryGetRandomTarget()
        {
            PlatoonCore target;
            SwarmAI swarm = this.skitter.swarmLister.swarms.GetRandom();

            if (swarm != null)
            {
                // With a swarm, targets come from that swarm's valid threat reports rated above
                // 0.35, excluding helicopters.
                target = swarm.threats.reports.Where(r => r.isValid && r.Rating > 0.35f && !r.threatPlatoon.parameters.isHelicopter).GetRandom()?.threatPlatoon;
            }
            else
            {
                // Without swarms, any spotted non-helicopter enemy whose price times relative HP
                // exceeds 20 qualifies; for example, price 40 at 60% HP gives 24.
                target = GameQueries.GetEnemyPlatoonsFor(this.skitter.commander).Where(p => p.parameters.price * p.health.relativeHP > 20f && p.IsSpotted() && !p.parameters.isHelicopter).GetRandom();
            }

            return target;
        }
    }
}
