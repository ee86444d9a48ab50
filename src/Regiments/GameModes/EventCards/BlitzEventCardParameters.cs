/*
 * Makes an event card that trades time for resources. It cuts 5 minutes from the countdown and
 * gives the active player 100 deployment points, with matching maximum capacity, and 150 supply
 * points.
 */
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.GameModes.EventCards
{
    [CreateAssetMenu(menuName = "Gameplay/EventCards/Blitz")]
    public class BlitzEventCardParameters : EventCardParametersBase
    {
        /// <summary>
        /// This is negative, so AddTime takes 300 seconds from both the remaining time and the
        /// interval.
        /// </summary>
        public float extraTime = -5 * 60f;
        public int extraDPs = 100;
        public int extraSPs = 150;

        public override void Apply()
        {
            base.Apply();

            var cdTime = GameController.active.timeModule as CountdownTimeModule;
            cdTime.AddTime(extraTime);

            GameQueries.activePlayer.deploymentPoints.IncreaseMaxDPs(extraDPs);
            GameQueries.activePlayer.deploymentPoints.AddDPs(extraDPs);
            GameQueries.activePlayer.supplyPoints.AddSPs(extraSPs);
        }

        /// <summary>
        /// Only the deployment points and their maximum are taken back at phase end. The supply
        /// points and the lost time are not restored.
        /// </summary>
        protected override void OnPhaseFinish()
        {
            GameQueries.activePlayer.deploymentPoints.RemoveDPs(extraDPs);
            GameQueries.activePlayer.deploymentPoints.DecreaseMaxDPs(extraDPs);
        }
    }
}
