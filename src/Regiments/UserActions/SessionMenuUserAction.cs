/*
 * Handles the Escape key during a session. It cycles between the HUD, the session menu and the
 * task force shop through fade transitions.
 */
namespace meldefen.Regiments.UserActions {
    
    using UnityEngine;
    using UserActions;
    using meldefen.Regiments.GUI.PlayerGUI;
    using Fadeables;
    using UnityEngine.Events;

    public class SessionMenuUserAction : UserAction {

        private static SceneSingletonAccessor<SessionMenuUserAction> _instance = new SceneSingletonAccessor<SessionMenuUserAction>();
        public static SessionMenuUserAction active {
            get { return _instance.instance; }
        }

        protected override void SceneUpdate() {
            base.SceneUpdate();
            // While input is disabled, Escape is not read at all.
            if (inputState.isInputDisabled)
                return;
            if (Input.GetKeyUp(KeyCode.Escape))
                ProcessEscape();
        }

        /// <summary>
        /// Does nothing once the session has ended or while a fade transition is running.
        /// </summary>
        public void ProcessEscape() {
            if (GameController.active.isEndOfSession)
                return;
            if (FadeGroupTransitionManager.active.isInTransition)
                return;
            FadeGroup playerHUD = FadeGroupMarkerManager.GetFadeGroup(eCanvasMarkers.PlayerHUD);
            FadeGroup sessionMenu = FadeGroupMarkerManager.GetFadeGroup(eCanvasMarkers.SessionMenu);
            FadeGroup taskForceShop = FadeGroupMarkerManager.GetFadeGroup(eCanvasMarkers.TaskForceShop);

            // The session menu's OnClose runs before any transition, and also when none of the
            // three groups is visible and ready.
            SessionMenu.active.OnClose();
            // The shop is checked first, so Escape returns from it to the HUD. From the HUD it
            // opens the menu, and from the menu it returns to the HUD.
            if (taskForceShop.isVisible && taskForceShop.isReady) {
                FadeGroupTransitionManager.active.TransitionTo(playerHUD);
            }
            else if (playerHUD.isVisible && playerHUD.isReady) {
                FadeGroupTransitionManager.active.TransitionTo(sessionMenu);
            }
            else if (sessionMenu.isVisible && sessionMenu.isReady) {
                FadeGroupTransitionManager.active.TransitionTo(playerHUD);
            }
        }

        
    }
}
