/*
 * Confirmation window for quitting the session to the menu.
 */
namespace meldefen.Regiments.UserActions {
    
    using Localization;

    public class ToMenuUserAction :
        DecisionWindowUserActionBase {
        
        private static SceneSingletonAccessor<ToMenuUserAction> _instance
            = new SceneSingletonAccessor<ToMenuUserAction>();
        public static ToMenuUserAction active {
            get { return _instance.instance; }
        }

        private void OnEnable() {
            LS_Query = new L10NString("LS_Quit", "?");
            LS_Yes = new L10NString("LS_Yes");
            LS_No = new L10NString("LS_No");
        }
        
        /// <summary>
        /// The else goes with the inner check: a session that has already ended is unloaded, and a
        /// running one is ended as an early exit. If there is no GameController, nothing happens.
        /// </summary>
        protected override void OnDecision(bool result) {
            if (!result)
                return;
            if (NullChecks.isNotNull(GameController.active))
                if (GameController.active.isEndOfSession)
                    GameController.active.UnloadSession();
                else
                    GameController.active.EndSession(eSessionEndType.EarlyExit);
        }
        
        
    }
    
    
}
