/*
 * Event card that, for one phase, randomly raises or lowers the active player's deployment point
 * cap by DPAmount. It undoes the change when the phase finishes.
 */
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    [CreateAssetMenu(menuName = "Gameplay/EventCards/Spurious")]

    public class SpuriousEventCardParameters : EventCardParametersBase
    {
        public int DPAmount = 100;
        private bool isAddRoll;

        public override void Apply()
        {
            base.Apply();

            var rng = WPUtils.RandomWithSeed(WarfareInitNexus.active.gmSetup.campSave.rngSeed);

            // The roll is kept in isAddRoll so that OnPhaseFinish reverses the matching branch. A
            // raise also grants the points, and they are removed again at phase end.
            isAddRoll = rng >= 0.5f;
            if (isAddRoll)
            {
                GameQueries.activePlayer.deploymentPoints.IncreaseMaxDPs(DPAmount);
                GameQueries.activePlayer.deploymentPoints.AddDPs(DPAmount);
            }
            else
            {
                // A lowered cap is only restored later; no points are taken now or given back at
                // phase end.
                GameQueries.activePlayer.deploymentPoints.DecreaseMaxDPs(DPAmount);
            }
        }

        protected override void OnPhaseFinish()
        {
            if (isAddRoll)
            {
                GameQueries.activePlayer.deploymentPoints.RemoveDPs(DPAmount, false);
                GameQueries.activePlayer.deploymentPoints.DecreaseMaxDPs(DPAmount);
            }
            else
            {
                GameQueries.activePlayer.deploymentPoints.IncreaseMaxDPs(DPAmount);
            }
        }
    }
}
