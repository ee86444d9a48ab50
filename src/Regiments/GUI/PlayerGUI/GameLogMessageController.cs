/*
 * One entry in the game log. GameLogPanel spawns it and calls SetMessage, which fills the
 * localised text and background and starts a persistent real-time timer. Update fades the entry
 * out as that timer runs, and when the timer elapses the entry asks GameLogManager to remove it.
 * Clicking the entry centres the camera on the message's focus point.
 */
using meldefen.Localization;
using meldefen.Regiments.Cameras;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI
{
    public class GameLogMessageController : MonoBehaviour
    {
        [SerializeField]
        CanvasGroup canvasGroup;
        [SerializeField]
        L10NTextReplacer locTR;
        [SerializeField]
        Button button;
        [SerializeField]
        Image bkg;

        GameLogMessage gameLogMessage;
        
        RTTimer timer;
        const float fadeOutTime = 10f;

        void Update()
        {
            // Lerp clamps its factor, so alpha equals 1 minus relativeTime, held within 0 to 1.
            var alpha = Mathf.Lerp(1, 0, timer.relativeTime);
        
            canvasGroup.alpha = alpha;
        }

        void OnEnable()
        {
            button.onClick.AddListener(ButtonClickHandler);
            
            timer = TimerManager.active.GetRTPersistentTimer(fadeOutTime);
            timer.TimerElapsed += TimeOutHandler;
            // Each enable creates a new timer in the stopped state, so the fade and the timeout
            // begin only when SetMessage starts it.
            timer.Stop();
        }
        
        void OnDisable()
        {
            button.onClick.RemoveListener(ButtonClickHandler);
            
            if (timer != null)
            {
                TimerManager.active.RemovePersistentTimer(timer);
            }
        }

        public void SetMessage(GameLogMessage gameLogMessage)
        {
            this.gameLogMessage = gameLogMessage;
            
            locTR.SetID(gameLogMessage.GetComposedMessage().ToArray());
            timer.Start();

            bkg.color = gameLogMessage.bkgColor;
        }
        
        void TimeOutHandler()
        {
            GameLogManager.RemoveMessage(this);
        }
        
        private void ButtonClickHandler()
        {
            // Clicks are ignored while input is disabled, before a message is set, or when the
            // message has no focus point.
            if (InputStateController.active.isInputDisabled)
            {
                return;
            }
            
            if (NullChecks.isNull(gameLogMessage))
            {
                return;
            }

            if (!gameLogMessage.hasFocusPoint)
            {
                return;
            }
            
            RegimentsCameraController.active.CenterCameraOnPos(gameLogMessage.focusPoint);
        }
    }
}
