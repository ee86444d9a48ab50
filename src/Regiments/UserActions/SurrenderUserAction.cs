/*
 * Confirmation window that lets the active player surrender.
 */
namespace meldefen.Regiments.UserActions {
    
    using Localization;
    using UnityEngine;
    
    public class SurrenderUserAction : DecisionWindowUserActionBase {
        private static SceneSingletonAccessor<SurrenderUserAction> _instance = new SceneSingletonAccessor<SurrenderUserAction>();
        public static SurrenderUserAction active {
            get { return _instance.instance; }
        }

        /// <summary>
        /// Sets the window's question and its yes and no labels from localization keys.
        /// </summary>
        private void OnEnable() {
            LS_Query = new L10NString("LS_Surrender", "?");
            LS_Yes = new L10NString("LS_Yes");
            LS_No = new L10NString("LS_No");
        }
        
        /// <summary>
        /// If the player confirms, the session ends with the opposite side as the winner, a Total
        /// result and a proper finish.
        /// </summary>
        protected override void OnDecision(bool result) {
            if (!result)
                return;
            GameController.active.EndSession(
                GameQueries.activePlayer.side.GetOppositeSide(),
                eGameResult.Total,
                eSessionEndType.ProperFinish);
        }
    }
}
