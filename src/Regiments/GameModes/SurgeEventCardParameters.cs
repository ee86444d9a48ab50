/*
 * Event card that raises the active player's deployment point cap and current points by DPAmount
 * for one phase, then removes both when the phase finishes.
 */
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    [CreateAssetMenu(menuName = "Gameplay/EventCards/Surge")]
    public class SurgeEventCardParameters : EventCardParametersBase
    {
        public int DPAmount = 150;

        public override void Apply()
        {
            base.Apply();

            GameQueries.activePlayer.deploymentPoints.IncreaseMaxDPs(DPAmount);
            GameQueries.activePlayer.deploymentPoints.AddDPs(DPAmount);
        }

        protected override void OnPhaseFinish()
        {
            // The points come off before the cap is lowered back.
            GameQueries.activePlayer.deploymentPoints.RemoveDPs(DPAmount, false);
            GameQueries.activePlayer.deploymentPoints.DecreaseMaxDPs(DPAmount);
        }
    }
}
