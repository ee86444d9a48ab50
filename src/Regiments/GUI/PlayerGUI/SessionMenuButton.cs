/*
 * Opens the session menu by transitioning to the fade group marked SessionMenu. Each frame it
 * disables the Button component while input is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI
{
    public class SessionMenuButton : ButtonBase
    {
        protected override void ClickHandler()
        {
            FadeGroupTransitionManager.active.TransitionTo(FadeGroupMarkerManager.GetFadeGroup(eCanvasMarkers.SessionMenu));
        }
        
        protected virtual void Update()
        {
            button.enabled = !InputStateController.active.isInputDisabled;
        }
    }   
}
