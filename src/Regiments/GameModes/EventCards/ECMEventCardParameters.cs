/*
 * Makes an event card that sets the ECM flag on the HQ manager of every Blue commander. It can be
 * played only while no ECM card has been applied yet.
 */
using System.Linq;
using meldefen.Mapping;
using meldefen.Regiments.Atmospehrics;
using meldefen.Regiments.Commanders;
using UnityEngine;

namespace meldefen.Regiments.GameModes.EventCards
{
    [CreateAssetMenu(menuName = "Gameplay/EventCards/ECM")]
    public class ECMEventCardParameters : EventCardParametersBase
    {
        public override void Apply()
        {
            base.Apply();

            GameQueries.commanders.Where(c => c.side == eSides.Blue)
                .ForEach(c => c.HQManager.isAffectedByECM = true);
        }

        public override bool IsValidIngame()
        {
            // This returns false once any ECM card is in appliedEventCards, so the effect cannot
            // stack.
            return !EventCardExecutor.active.appliedEventCards.Exists(c => c is ECMEventCardParameters);
        }
    }
}
