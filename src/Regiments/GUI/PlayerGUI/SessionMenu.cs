/*
 * Handles the in-session menu's five buttons. Continue, settings and regipedia switch the active
 * fade group through FadeGroupTransitionManager. Restart reloads the current campaign phase in
 * operations and restarts the skirmish otherwise. Quit opens ToMenuUserAction's decision window,
 * and OnClose hides that window again.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using meldefen.Regiments;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.UserActions;

namespace meldefen.Regiments.GUI.PlayerGUI
{
    public class SessionMenu : SceneBehaviour
    {
        /// <summary>
        /// Uses the global singleton accessor rather than the scene-scoped one that other panels
        /// use.
        /// </summary>
        public static SessionMenu active => ia.instance;
        static SingletonAccessor<SessionMenu> ia = new SingletonAccessor<SessionMenu>();

        public Button continueButton;
        public Button settingsButton;
        public Button regipediaButton;
        public Button restartButton;
        public Button quitButton;

        void OnEnable()
        {
            // Handlers are added on enable and removed on disable, so re-enabling the menu does
            // not register them twice.
            continueButton.onClick.AddListener(ContinueButtonHandler);
            settingsButton.onClick.AddListener(SettingsButtonHandler);
            regipediaButton.onClick.AddListener(RegipediaButtonHandler);
            restartButton.onClick.AddListener(RestartButtonHandler);
            quitButton.onClick.AddListener(QuitButtonHandler);
        }

        void OnDisable()
        {
            continueButton.onClick.RemoveListener(ContinueButtonHandler);
            settingsButton.onClick.RemoveListener(SettingsButtonHandler);
            regipediaButton.onClick.RemoveListener(RegipediaButtonHandler);
            restartButton.onClick.RemoveListener(RestartButtonHandler);
            quitButton.onClick.RemoveListener(QuitButtonHandler);

        }

        public void OnClose()
        {
            // Closing the menu also dismisses the quit decision window.
            ToMenuUserAction.active.HideDecisionWindow();
        }

        void ContinueButtonHandler()
        {
            FadeGroupTransitionManager.active.TransitionTo(eCanvasMarkers.PlayerHUD);
        }

        void SettingsButtonHandler()
        {
            FadeGroupTransitionManager.active.TransitionTo(eCanvasMarkers.Settings);
        }

        void RegipediaButtonHandler()
        {
            FadeGroupTransitionManager.active.TransitionTo(eCanvasMarkers.Regipedia);
        }

        void RestartButtonHandler()
        {
            // Operations and skirmishes restart through different loaders.
            if (GameQueries.isOperation)
            {
                CampaignLoader.active.ReloadCurrentPhase(true);
            }
            else
            {
                MapLoadingController.active.RestartSkirmish();
            }
        }

        void QuitButtonHandler()
        {
            ToMenuUserAction.active.ShowDecisionWindow();
        }
    }
}
