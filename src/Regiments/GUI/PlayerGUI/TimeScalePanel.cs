/*
 * Steps the custom time scale through six presets with the less and more buttons, and treats one
 * step below the slowest preset as a pause. index tracks the current preset, with -1 meaning this
 * panel paused the game. The label shows the scale as "x" with two decimals, or "---" while
 * paused. Both buttons act only when the input state is normal.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using meldefen.Regiments.UserActions;

namespace meldefen.Regiments.GUI.PlayerGUI
{
    public class TimeScalePanel : MonoBehaviour
    {
        public Button less;
        public Button more;

        public TextMeshProUGUI value;

        /// <summary>
        /// Starts at index 3, which is the 1.0 preset.
        /// </summary>
        int index = 3;
        float[] values = new float[] { 0.25f, 0.5f, 0.75f, 1f, 1.5f, 2f };

        void OnEnable()
        {
            less.onClick.AddListener(LessButtonClickHandler);
            more.onClick.AddListener(MoreButtonClickHandler);
            value.text = "x" + 1.ToString("f2");

            PauseManager.active.PauseStateChanged += PauseStateChangedHandler;
        }

        void OnDisable()
        {
            less.onClick.RemoveListener(LessButtonClickHandler);
            more.onClick.RemoveListener(MoreButtonClickHandler);
            PauseManager.active.PauseStateChanged -= PauseStateChangedHandler;
        }

        void PauseStateChangedHandler(bool state, bool isSilent)
        {
            if (state)
            {
                value.text = "---";
            }
            else
            {
                // On unpause the label reads the scale back from TimeScaleController.
                value.text = "x" + TimeScaleController.active.customTimeScale.ToString("f2");
            }
        }

        void LessButtonClickHandler()
        {
            if (!InputStateController.active.isNormal) return;
            // While this panel has paused the game, further less clicks do nothing.
            if (index == -1) return;

            // At 0.25x, one more less click pauses the game instead of going lower. If something
            // else has already paused it, this falls through, unpauses and stays at 0.25x.
            if (index == 0 && !PauseManager.active.isPaused)
            {
                // Next step - pause
                PauseManager.active.Pause(false, true);
                value.text = "---";
                index = -1;
                return;
            }

            PauseManager.active.Unpause();

            // Clamping keeps index between 0 and 5, so for example index 0 stays at 0 here.
            index = Mathf.Clamp(index - 1, 0, values.Length - 1);
            TimeScaleController.active.customTimeScale = values[index];
            value.text = "x" + values[index].ToString("f2");
        }

        void MoreButtonClickHandler()
        {
            if (!InputStateController.active.isNormal) return;

            PauseManager.active.Unpause();

            // From the paused state index -1 becomes 0, so more resumes at 0.25x; at 2x it stays
            // at 2x.
            index = Mathf.Clamp(index + 1, 0, values.Length - 1);
            TimeScaleController.active.customTimeScale = values[index];
            value.text = "x" + values[index].ToString("f2");
        }
    }
}
