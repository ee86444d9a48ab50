/*
 * Toggles the pause manager on click. Each frame it disables the Button component while input is
 * disabled, so clicks are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI
{
    public class PauseButton : ButtonBase
    {
        protected override void ClickHandler()
        {
            PauseManager.active.SwitchState();
        }

        protected virtual void Update()
        {
            button.enabled = !InputStateController.active.isInputDisabled;
        }
    }   
}
