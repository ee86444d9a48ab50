/*
 * Drives the button that opens the task-force shop panel. Each frame the button is enabled only
 * while input is not disabled and the task force is openable. While enabled, the cross image takes
 * the animator's current colour; while disabled, it is held at blinkFrom.
 */
using UnityEngine;
using UnityEngine.UI;
using meldefen.Regiments.UserActions;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    public class OpenTaskForcePanelButton : MonoBehaviour
    {
        public Button button;

        public Image crossImg;

        public Color blinkFrom;
        public Color blinkTo;
        ColorCurveAnimator colorAnim;

        void Awake()
        {
            button.onClick.AddListener(OpenRegimentShopPanel);

            // The animator is a plain object created here, so OnDestroy calls its own OnDestroy by
            // hand.
            colorAnim = new ColorCurveAnimator(blinkFrom, blinkTo, 1f, false);
        }

        void Update()
        {
            UpdateButtonState(!InputStateController.active.isInputDisabled && OpenTaskForcePanelUserAction.active.tfOpenable);
        }

        void UpdateButtonState(bool state)
        {
            // Turns the Button component itself on or off, so clicks do nothing while it is off.
            button.enabled = state;
            crossImg.color = state ? colorAnim.currentColor : blinkFrom;
        }

        void OnDestroy()
        {
            colorAnim.OnDestroy();
        }

        void OpenRegimentShopPanel()
        {
            TaskForceShopPanel.active.Show();
        }
    }
}
