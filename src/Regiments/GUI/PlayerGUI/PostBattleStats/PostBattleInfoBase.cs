/*
 * Base for post-battle summary panels. It subscribes in Start and, when the session finishes,
 * unsubscribes and prints the end-of-session game time. Overrides must call this base method so
 * both steps still happen.
 */
using TMPro;
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI.PostBattleStats
{
    public abstract class PostBattleInfoBase : MonoBehaviour
    {
        public Color redColor;
        public Color blueColor;
        [Space(5)]
        public TextMeshProUGUI timeText;

        private void Start()
        {
            GameController.active.SessionFinished += OnGameFinished;
        }

        protected virtual void OnGameFinished(eSessionEndType endType)
        {
            GameController.active.SessionFinished -= OnGameFinished;
            var time = GameController.active.endOfSessionTime;
            timeText.text = time.ToPrintableTime(time.gameSpan);
        }
    }
}
