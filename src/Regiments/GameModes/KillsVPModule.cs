/*
 * When a unit is removed with death data, this module credits the side opposite the lost unit's
 * side with a fraction of that unit's individual price.
 */
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class KillsVPModule : SceneBehaviour
    {
        private float unitPriceFraction = .05f;

        /// <summary>
        /// Only unitPriceFraction is stored; pltPriceFraction is not read here.
        /// </summary>
        public void Init(float unitPriceFraction = .05f, float pltPriceFraction = 0)
        {
            this.unitPriceFraction = unitPriceFraction;
        }

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            PlatoonEvents.UnitRemoved += UnitDeathHandler;
        }
        
        protected override void OnSceneUnloading()
        {
            base.OnSceneUnloading();
            PlatoonEvents.UnitRemoved -= UnitDeathHandler;
        }

        private void UnitDeathHandler(Units.UnitCore unit, UnitDeathEventData uded)
        {
            // Removals without death data award no points.
            if (uded == null)
                return;

            var killerSide = DiplomacyUtils.GetOppositeSide(uded.loss.side);
            // With an individual price of 400 and the default fraction of 0.05, the opposing side
            // gains 20 VP.
            VPBank.active.AddPoints(killerSide, uded.loss.unit.indivPrice * unitPriceFraction);
        }
    }
}
