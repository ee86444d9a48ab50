/*
 * Fills the losses report when the session finishes. It subscribes at Start and unsubscribes on
 * the first SessionFinished, so it runs once. It sets the report labels for the player's side,
 * then parses both sides' total and session losses from KillReporter.
 */
using meldefen.Regiments;
using meldefen.Regiments.PostBattleReports;
using meldefen.Regiments.Zones;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.PostBattleStats
{
    public class PostBattleLosses : MonoBehaviour
    {
        public LossesReportList lossesReportList;

        void Start()
        {
            GameController.active.SessionFinished += OnGameFinished;
        }

        protected virtual void OnGameFinished( eSessionEndType endType )
        {
            GameController.active.SessionFinished -= OnGameFinished;

            lossesReportList.UpdateLabels( GameQueries.IsPlayerRed );
            lossesReportList.ParseReports( KillReporter.active.blueLosses, KillReporter.active.blueSessionLosses,
                                             KillReporter.active.redLosses, KillReporter.active.redSessionLosses );
        }
    }
}
