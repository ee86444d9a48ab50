using UnityEngine;

namespace meldefen.Regiments.UserActions
{
    /// <summary>
    /// Doesn't request battle state, so you can pause/resume when deploying something
    /// </summary>
    public class PauseUserAction : UserAction
    {
        protected override void SceneUpdate()
        {
            base.SceneUpdate();

            // Any state other than normal ignores the pause key.
            if (!inputState.isNormal) return;

            if (Input.GetKeyUp(SettingsManager.active.controlsSettings.Hotkey_Pause))
            {
                PauseManager.active.SwitchState();
            }
        }
    }
}
