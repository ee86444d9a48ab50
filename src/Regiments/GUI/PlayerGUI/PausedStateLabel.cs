/*
 * Shows the pause label while the game is paused. On each PauseManager pause-state change it fades
 * the canvas group in or out over 0.15 s, and it refreshes the localised hint when the label
 * appears.
 */
using meldefen.Fadeables;
using meldefen.Regiments.UserActions;
using meldefen.Localization;
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI
{
    public class PausedStateLabel : MonoBehaviour
    {
        [SerializeField] IndependentFadeableCanvasGroup ifcg;
        [SerializeField] L10NTextReplacer hint;

        void OnEnable()
        {
            // The handler is subscribed only while the label is enabled; OnDisable removes it.
            PauseManager.active.PauseStateChanged += PauseStateChangedHandler;
        }

        void OnDisable()
        {
            PauseManager.active.PauseStateChanged -= PauseStateChangedHandler;
        }

        void PauseStateChangedHandler(bool paused, bool silentPause)
        {
            // Silent pauses and the global override keep the label hidden even while the game is
            // paused.
            if (!paused || silentPause || GLOBALOVERRIDES.HIDE_PAUSE_MESSAGE)
            {
                ifcg.FadeOut(0.15f);
            }
            else
            {
                ifcg.FadeIn(0.15f);
                hint.ForceUpdate();
            }
        }
    }
}
