/*
 * Shows the game mode's display time, refreshed once per second, and starts the text blinking once
 * the time module reports a critical state. Both coroutines start at scene set-up, after the time
 * module has been fetched.
 */
using System.Collections;
using meldefen.Regiments.GameModes;
using TMPro;
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI
{
    public class TimerPanel : SceneBehaviour
    {
        public TextMeshProUGUI timerText;
        public TextBlinker textBlinker;

        ITimeModule timeModule;

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();

            timeModule = GameController.active.gameMode.timeModule;

            StartCoroutine(TimerUpdate());
            StartCoroutine(WaitToBlink());
        }

        IEnumerator TimerUpdate()
        {
            // WaitForSeconds uses scaled time, so the refresh rate follows Time.timeScale.
            WaitForSeconds wfs = new WaitForSeconds(1f);
            while (true)
            {
                timerText.text = TimerManager.TimeToString(timeModule.displayTime);
                yield return wfs;
            }
        }

        IEnumerator WaitToBlink()
        {
            WaitForSeconds wfs = new WaitForSeconds(1f);
            while (true)
            {
                if (timeModule.isCritical)
                {
                    // Blinking is started once and then the coroutine ends; nothing here stops the
                    // blinking.
                    textBlinker.StartBlinking(1);
                    yield break;
                }

                yield return wfs;
            }
        }
    }
}
