/*
 * Handles camera mode hotkeys each frame. When debug actions are allowed, F3 toggles between cine
 * and standard, and Shift with the mode hotkey toggles the static camera and returns early.
 * Otherwise the mode hotkey switches standard to free and any other mode back to standard.
 */
using meldefen.Regiments.Cameras;
using UnityEngine;
namespace meldefen.Regiments.UserActions
{
  public class ChangeCameraModeUserAction : DebugUserAction
  {
    protected override void SceneUpdate()
    {
      base.SceneUpdate();

      if (isAllowed)
      {
        if (Input.GetKeyUp(KeyCode.F3))
        {
          if (CameraControlManager.active.currentMode == eCamControlMode.Cine)
            CameraControlManager.active.SwitchMode(eCamControlMode.Standard);
          else
            CameraControlManager.active.SwitchMode(eCamControlMode.Cine);
        }

        // Shift with the hotkey toggles the static camera and leaves the mode as it is.
        if (Input.GetKeyUp(SettingsManager.active.controlsSettings.Hotkey_CamModeChange) && Input.GetKey(KeyCode.LeftShift))
        {
          CameraControlManager.active.ToggleStaticCam();
          return;
        }
      }

      // Without debug permission Shift has no effect here, so Shift with the hotkey switches mode
      // like the plain hotkey.
      if (Input.GetKeyUp(SettingsManager.active.controlsSettings.Hotkey_CamModeChange))
      {
        if (CameraControlManager.active.currentMode == eCamControlMode.Standard)
          CameraControlManager.active.SwitchMode(eCamControlMode.Free);
        else
          CameraControlManager.active.SwitchMode(eCamControlMode.Standard);
      }
    }
  }
}
