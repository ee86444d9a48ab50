/*
 * Event card that gives the active player's first task force an extra tac aid article when
 * applied; nothing is taken back at phase end.
 */
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    [CreateAssetMenu(menuName = "Gameplay/EventCards/ExtraTacAid")]
    public class TacAidEventCardParameters : EventCardParametersBase
    {
        public TacAidArticle taArticle;

        public override void Apply()
        {
            base.Apply();

            GameQueries.activePlayer.taskForces[0].AddTacAidArticle(taArticle);
        }

        protected override void OnPhaseFinish()
        {
        }
    }
}
