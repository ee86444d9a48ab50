/*
 * Cycles the game's interface visibility through All, None and OnlyWorldGUI with a hotkey, while
 * Escape always brings back the full interface. ApplyMode switches the main and world-space UI
 * cameras, sets a global shader float used by world GUI materials, and shows or hides the cursor.
 * currentMode is written last, so ApplyMode can compare the requested mode with the previous one.
 */
using meldefen.Localization;
using meldefen.Regiments.GUI;
using meldefen.Regiments.Menu.GUI;
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
    public class ToggleGUIUserAction : UserAction
    {
        private static SceneSingletonAccessor<ToggleGUIUserAction> ia = new SceneSingletonAccessor<ToggleGUIUserAction>();
        public static ToggleGUIUserAction active
        {
            get
            {
                return ia.instance;
            }
        }

        public enum eGUIToggleModes
        {
            None,
            OnlyWorldGUI,
            All
        }

        public eGUIToggleModes currentMode { get; protected set; }

        private int guiID;

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            // The property ID is cached once per scene and reused by every ApplyMode call.
            guiID = Shader.PropertyToID("_DrawWorldGUI");
            Shader.SetGlobalFloat(guiID, 1f);
            currentMode = eGUIToggleModes.All;
        }

        protected override void SceneUpdate()
        {
            base.SceneUpdate();
            // While the interface is reduced, Escape restores it and is also passed on to the
            // session menu.
            if (Input.GetKeyUp(KeyCode.Escape) && currentMode != eGUIToggleModes.All)
            {
                SessionMenuUserAction.active.ProcessEscape();
                ApplyMode(eGUIToggleModes.All);
                // Returning here keeps the same frame from also reading the toggle hotkey and
                // hiding the interface again.
                return; // Bail after using an "Esc"
            }
            if (Input.GetKeyUp(SettingsManager.active.controlsSettings.Hotkey_ToggleGUI))
            {
                ToggleGUI();
            }
        }

        private void ToggleGUI()
        {
            // The cycle order is All, then None, then OnlyWorldGUI, then back to All.
            switch (currentMode)
            {
                case eGUIToggleModes.None:
                    ApplyMode(eGUIToggleModes.OnlyWorldGUI);
                    break;
                case eGUIToggleModes.OnlyWorldGUI:
                    ApplyMode(eGUIToggleModes.All);
                    break;
                case eGUIToggleModes.All:
                    ApplyMode(eGUIToggleModes.None);
                    break;
            }
        }

        public void ApplyMode(eGUIToggleModes mode)
        {

            #region Cameras
            // Relevant Cameras
            Camera cameraMainUI = CameraMarkerManager.GetCamera(eCameraMarkers.MainUI);
            Camera cameraWorldspaceUI = CameraMarkerManager.GetCamera(eCameraMarkers.WorldspaceUI);

            switch (mode)
            {
                case eGUIToggleModes.None:
                    cameraMainUI.enabled = false;
                    cameraWorldspaceUI.enabled = false;
                    Shader.SetGlobalFloat(guiID, 0f);
                    FadeGroupTransitionManager.active.HideAll();
                    break;
                case eGUIToggleModes.OnlyWorldGUI:
                    cameraMainUI.enabled = false;
                    cameraWorldspaceUI.enabled = true;
                    Shader.SetGlobalFloat(guiID, 1f);
                    FadeGroupTransitionManager.active.HideAll();
                    break;
                case eGUIToggleModes.All:
                    cameraMainUI.enabled = true;
                    cameraWorldspaceUI.enabled = true;
                    Shader.SetGlobalFloat(guiID, 1f);

                    // The last fade group is restored only on an actual transition into All, so
                    // calling ApplyMode(All) while already in All does not reopen a panel.
                    if (currentMode != mode)
                    {
                        FadeGroupTransitionManager.active.RestoreLastDisplayedGroup();
                    }
                    break;
            }
            #endregion
            #region Cursor
            switch (mode)
            {
                case eGUIToggleModes.None:
                    // The cursor is hidden only in None and is shown in both other modes.
                    CursorController.active.Hide();
                    break;
                case eGUIToggleModes.OnlyWorldGUI:
                    CursorController.active.Show();
                    break;
                case eGUIToggleModes.All:
                    CursorController.active.Show();
                    break;
            }
            #endregion


            currentMode = mode;
        }
    }
}
