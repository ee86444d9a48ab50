/*
 * Counter-battery variant of the strike targeter that picks a random enemy platoon. Because &&
 * binds tighter than ||, the query keeps spotted enemies whose price times relative health exceeds
 * 20. It also keeps any artillery platoon whose noise status is active, whether or not it is
 * spotted.
 */
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.Platoons;
using System.Linq;

namespace meldefen.Regiments.TacAids
{
    public class CounterBatteryTargeter : StrikeTargeter
    {
        public CounterBatteryTargeter(SkitterAI skitter, TacAidParametersBase.eTA_AIFlags validTAFlags) : base(skitter, validTAFlags)
        {
        }

        protected override PlatoonCore TryGetRandomTarget()
        {
            var artyPlatoons = (from p in GameQueries.GetEnemyPlatoonsFor(skitter.commander)
                                where p.parameters.price * p.health.relativeHP > 20 && p.IsSpotted() || (p.status.noiseStatus.isActive && p.parameters.isArtillery)
                                select p)
                                .ToList();
            return artyPlatoons.GetRandom();
        }
    }
}
