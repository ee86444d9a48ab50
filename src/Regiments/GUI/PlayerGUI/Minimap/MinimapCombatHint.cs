/*
 * Blinks the minimap combat hint when the combat hint manager reports a new combat. A blink starts
 * only if none is running. The coroutine holds coroutineActive until it ends, so any combat
 * reported during a blink or its closing wait is ignored.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Minimap
{
    public class MinimapCombatHint : MonoBehaviour
    {
        public Image combatHint;

        bool coroutineActive = false;

        void OnEnable()
        {
            CombatHintManager.active.NewCombatHappened += NewCombatHappenedHandler;
            // Enable hides the hint and clears the flag, because a coroutine cut short by
            // deactivation never reaches its own reset at the end.
            combatHint.color = combatHint.color._SwitchAlpha(0);
            coroutineActive = false;
        }

        void OnDisable()
        {
            // The manager is checked before unsubscribing because it may no longer exist when this
            // component is disabled.
            if (NullChecks.isNotNull(CombatHintManager.active))
            {
                CombatHintManager.active.NewCombatHappened -= NewCombatHappenedHandler;
            }
        }

        private void NewCombatHappenedHandler(CombatHintManager.HintRecord recordInCombat)
        {
            if (!coroutineActive)
            {
                StartCoroutine(BlinkCoroutine());
            }
        }

        IEnumerator BlinkCoroutine()
        {
            coroutineActive = true;
            float time = 0;
            combatHint.color = combatHint.color._SwitchAlpha(0);

            // Each fade adds twice the unscaled frame time, so a fade-in and a fade-out take about
            // 0.5 seconds each, followed by a 0.5-second real-time pause. Three cycles come to
            // about 4.5 seconds, and with the final 3-second wait, another blink can start about
            // 7.5 seconds later.
            for (int i = 0; i < 3; i++)
            {
                while (time < 1)
                {
                    time += Time.unscaledDeltaTime * 2;
                    combatHint.color = combatHint.color._SwitchAlpha(Mathf.Lerp(0, 1, time));
                    yield return null;
                }

                time = 0;

                while (time < 1)
                {
                    time += Time.unscaledDeltaTime * 2;
                    combatHint.color = combatHint.color._SwitchAlpha(Mathf.Lerp(1, 0, time));
                    yield return null;
                }

                time = 0;
                yield return new WaitForSecondsRealtime(0.5f);
            }
            yield return new WaitForSecondsRealtime(3);
            coroutineActive = false;
        }
    }
}
