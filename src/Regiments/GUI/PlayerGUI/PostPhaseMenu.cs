/*
 * Menu shown between campaign phases. Show fades the menu in and shows either the proceed button
 * or the to-results button, depending on whether this is the final screen. Each button handler
 * hides this menu and the saving window before handing control to the campaign loader or ending
 * the session early. Listeners are added in OnEnable and removed in OnDisable, so repeated enable
 * cycles never stack duplicate listeners.
 */
using meldefen.Fadeables;
using meldefen.Regiments.Menu.GUI;
using meldefen.Regiments.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI
{
    public class PostPhaseMenu : MonoBehaviour
    {
        /// <summary>
        /// Uses SingletonAccessor rather than the scene-scoped accessor used by the other panels.
        /// </summary>
        private static SingletonAccessor<PostPhaseMenu> ia = new SingletonAccessor<PostPhaseMenu>();
        public static PostPhaseMenu active { get => ia.instance; }

        public FadeGroup fcg;
        public Button proceedButton;
        public Button toResultsButton;
        public Button restartButton;
        public Button quitButton;
        
        public void Show(bool isFinalScreen)
        {
            // Exactly one of the two buttons is active: proceed for intermediate phases,
            // to-results on the final screen.
            proceedButton.gameObject.SetActiveLazy(!isFinalScreen);
            toResultsButton.gameObject.SetActiveLazy(isFinalScreen);
            fcg.FadeIn(0.15f);
        }

        public void Hide()
        {
            fcg.FadeOut(0.15f);
        }

        private void OnEnable()
        {
            proceedButton.onClick.AddListener(ProceedButtonHandler);
            toResultsButton.onClick.AddListener(ToResultsButtonHandler);
            restartButton.onClick.AddListener(RestartButtonHandler);
            quitButton.onClick.AddListener(QuitButtonHandler);
        }

        private void OnDisable()
        {
            proceedButton.onClick.RemoveListener(ProceedButtonHandler);
            toResultsButton.onClick.RemoveListener(ToResultsButtonHandler);
            restartButton.onClick.RemoveListener(RestartButtonHandler);
            quitButton.onClick.RemoveListener(QuitButtonHandler);
        }

        /// <summary>
        /// This handler is public, so it can also be called directly rather than only through the
        /// button.
        /// </summary>
        public void ProceedButtonHandler()
        {
            Hide();
            SavingWindowController.active.Hide();
            CampaignLoader.active.LoadNextPhase();
        }
        
        private void ToResultsButtonHandler()
        {
            Hide();
            SavingWindowController.active.Hide();
            CampaignLoader.active.ToResults();
        }

        private void RestartButtonHandler()
        {
            Hide();
            SavingWindowController.active.Hide();
            CampaignLoader.active.ReloadCurrentPhase(false);
        }
        
        private void QuitButtonHandler()
        {
            Hide();
            SavingWindowController.active.Hide();
            GameController.active.EndSession(eSessionEndType.EarlyExit);
        }
    }
}
