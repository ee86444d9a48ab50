/*
 * Builds the controls page of the settings menu: camera speed and field-of-view sliders, yes/no
 * toggles and key-binding rows for the standard camera, the free camera and general commands.
 * OnSettingsInitialized clones SettingsManager.active.controlsSettings and creates each row from
 * the clone. ValueChangeHandler reads every row back into the clone, applies it immediately,
 * raises ControlsTabValuesChanged and marks the tab dirty. RedrawSettings pushes the clone's
 * values back into the rows. Apply, Discard and ResetDefaults move values between the clone and
 * the manager and always finish by re-cloning or redrawing, so the rows match the clone.
 */
using meldefen.Regiments.Settings;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Menu.GUI.SettingsMenu
{
    public class ControlsSettingsTab : AbstractSettingsTab
    {
        private static SingletonAccessor<ControlsSettingsTab> ia = new SingletonAccessor<ControlsSettingsTab>();

        /// <summary>
        /// Static access point that returns whatever ia.instance holds.
        /// </summary>
        public static ControlsSettingsTab active => ia.instance;

        /// <summary>
        /// Public, unlike the other tabs' clones, so outside code can read the edited settings.
        /// ReadBackSettings swaps in a new object, so read the field each time instead of caching
        /// the reference.
        /// </summary>
        public ControlsSettings liveSettings;

        /// <summary>
        /// Slider rows. Each one is read in ValueChangeHandler and set in RedrawSettings, so a new
        /// slider needs a line in both methods as well as its creation line.
        /// </summary>
        private FloatController ZoomSpeed;
        private FloatController MouseScrollSpeed;
        private FloatController KeyScrollSpeed;
        private FloatController RotationSpeed;
        private FloatController CamFOV;
        /// <summary>
        /// Yes/no rows backed by bools on the clone, with index 1 meaning true.
        /// </summary>
        private OptionsController RetreatOnDoubleTap;
        private OptionsController CameraEdgeScrolling;
        private OptionsController CameraInvertY;

        /// <summary>
        /// Standard camera key rows; ValueChangeHandler writes all of them into bindDict.
        /// </summary>
        private KeyCodeController Camera_Forward;
        private KeyCodeController Camera_Backward;
        private KeyCodeController Camera_Left;
        private KeyCodeController Camera_Right;
        private KeyCodeController Camera_RotLeft;
        private KeyCodeController Camera_RotRight;
        private KeyCodeController Camera_Up;
        private KeyCodeController Camera_Down;
        private KeyCodeController Camera_Rotate;
        private KeyCodeController Camera_Rotate2;
        private KeyCodeController Camera_Move;

        /// <summary>
        /// Free-camera key rows. These six are the only rows ValueChangeHandler writes into
        /// freecamBindDict instead of bindDict.
        /// </summary>
        private KeyCodeController FreeCamera_Forward;
        private KeyCodeController FreeCamera_Backward;
        private KeyCodeController FreeCamera_Left;
        private KeyCodeController FreeCamera_Right;
        private KeyCodeController FreeCamera_RotLeft;
        private KeyCodeController FreeCamera_RotRight;

        /// <summary>
        /// General command key rows, also written into bindDict. The field Hotkey_AltMode pairs
        /// with the function and property named Hotkey_AltMod.
        /// </summary>
        private KeyCodeController Hotkey_CamModeChange;
        private KeyCodeController Hotkey_Pause;
        private KeyCodeController Hotkey_Stop;
        private KeyCodeController Hotkey_Reverse;
        private KeyCodeController Hotkey_FastMove;
        private KeyCodeController Hotkey_Retreat;
        private KeyCodeController Hotkey_SwitchMode;
        private KeyCodeController Hotkey_Rotate;
        private KeyCodeController Hotkey_LOSTool;
        private KeyCodeController Hotkey_Attack;
        private KeyCodeController Hotkey_FireMode;
        private KeyCodeController Hotkey_ArtyAttack;
        private KeyCodeController Hotkey_OpenTFShop;
        private KeyCodeController Hotkey_AltMode;
        private KeyCodeController Hotkey_ToggleGUI;

        protected override void OnSettingsInitialized()
        {
            liveSettings = ScriptableObject.CreateInstance<ControlsSettings>();
            // Working on an Instantiate copy keeps the manager's controls settings unchanged until
            // Apply hands this copy over.
            liveSettings = Object.Instantiate(SettingsManager.active.controlsSettings);

            CreateHeaderElement("LS_Settings_Controls_ScrollSpeedOptions");

            // The field-of-view slider spans 0.4 to 1.5; the four speed sliders below span 0.1 to
            // 2, so none of them can reach zero.
            CamFOV = CreateSliderElement("LS_Settings_Controls_CameraFOV", 0.4f, 1.5f, liveSettings.CamFOV);
            MouseScrollSpeed = CreateSliderElement("LS_Settings_Controls_MouseScrollSpeed", .1f, 2f, liveSettings.MouseScrollSpeed);
            KeyScrollSpeed = CreateSliderElement("LS_Settings_Controls_KeyScrollSpeed", .1f, 2f, liveSettings.KeyScrollSpeed);
            ZoomSpeed = CreateSliderElement("LS_Settings_Controls_CameraZoomSpeed", .1f, 2f, liveSettings.ZoomSpeed);
            RotationSpeed = CreateSliderElement("LS_Settings_Controls_CameraRotationSpeed", .1f, 2f, liveSettings.RotationSpeed);

            CreateHeaderElement("LS_Settings_Controls_CameraOptions");

            // The initial index comes from the bool, with true giving 1 and false giving 0.
            CameraEdgeScrolling = CreateOptionsElement("LS_Settings_Controls_EdgeScrolling", GetYesNoOptions(), liveSettings.CameraEdgeScrolling ? 1 : 0);
            CameraInvertY = CreateOptionsElement("LS_Settings_Controls_CameraInvertY", GetYesNoOptions(), liveSettings.CameraInvertY ? 1 : 0);

            // Each key row gets a label key, the clone's current binding read from its named
            // property, and the eHotkeyFunction it edits. Edits later go back through the
            // dictionary keyed by that function, not through the property.
            Camera_Forward = CreateKeyCodeElement("LS_Settings_Controls_CameraForward", liveSettings.Hotkey_CamForward, ControlsSettings.eHotkeyFunction.Hotkey_CamForward);
            Camera_Backward = CreateKeyCodeElement("LS_Settings_Controls_CameraBackward", liveSettings.Hotkey_CamBackward, ControlsSettings.eHotkeyFunction.Hotkey_CamBackward);
            Camera_Left = CreateKeyCodeElement("LS_Settings_Controls_CameraLeft", liveSettings.Hotkey_CamLeft, ControlsSettings.eHotkeyFunction.Hotkey_CamLeft);
            Camera_Right = CreateKeyCodeElement("LS_Settings_Controls_CameraRight", liveSettings.Hotkey_CamRight, ControlsSettings.eHotkeyFunction.Hotkey_CamRight);
            Camera_RotLeft = CreateKeyCodeElement("LS_Settings_Controls_CameraRotLeft", liveSettings.Hotkey_CamRotLeft, ControlsSettings.eHotkeyFunction.Hotkey_CamRotLeft);
            Camera_RotRight = CreateKeyCodeElement("LS_Settings_Controls_CameraRotRight", liveSettings.Hotkey_CamRotRight, ControlsSettings.eHotkeyFunction.Hotkey_CamRotRight);
            Camera_Up = CreateKeyCodeElement("LS_Settings_Controls_CameraUp", liveSettings.Hotkey_CamUp, ControlsSettings.eHotkeyFunction.Hotkey_CamUp);
            Camera_Down = CreateKeyCodeElement("LS_Settings_Controls_CameraDown", liveSettings.Hotkey_CamDown, ControlsSettings.eHotkeyFunction.Hotkey_CamDown);
            Camera_Rotate = CreateKeyCodeElement("LS_Settings_Controls_CameraRotate", liveSettings.Hotkey_CamRotation, ControlsSettings.eHotkeyFunction.Hotkey_CamRotation);
            // This row shares its label key with the row above, so on screen the two rotation rows
            // differ only in their order; they still write to different functions.
            Camera_Rotate2 = CreateKeyCodeElement("LS_Settings_Controls_CameraRotate", liveSettings.Hotkey_CamRotation2, ControlsSettings.eHotkeyFunction.Hotkey_CamRotation2);
            Camera_Move = CreateKeyCodeElement("LS_Settings_Controls_CameraMove", liveSettings.Hotkey_CamMove, ControlsSettings.eHotkeyFunction.Hotkey_CamMove);

            CreateHeaderElement("LS_Settings_Controls_KeyBindings");

            Hotkey_Pause = CreateKeyCodeElement("LS_Settings_Controls_Pause", liveSettings.Hotkey_Pause, ControlsSettings.eHotkeyFunction.Hotkey_Pause);
            Hotkey_Stop = CreateKeyCodeElement("LS_Settings_Controls_Stop", liveSettings.Hotkey_Stop, ControlsSettings.eHotkeyFunction.Hotkey_Stop);
            Hotkey_Reverse = CreateKeyCodeElement("LS_Settings_Controls_Reverse", liveSettings.Hotkey_Reverse, ControlsSettings.eHotkeyFunction.Hotkey_Reverse);
            Hotkey_FastMove = CreateKeyCodeElement("LS_Settings_Controls_FastMove", liveSettings.Hotkey_FastMove, ControlsSettings.eHotkeyFunction.Hotkey_FastMove);
            // Created between the fast-move and retreat key rows, but it is a yes/no row stored as
            // a bool, not a key binding.
            RetreatOnDoubleTap = CreateOptionsElement("LS_Settings_Controls_RetreatOnDoubleTap", GetYesNoOptions(), liveSettings.RetreatOnDoubleTap ? 1 : 0);
            Hotkey_Retreat = CreateKeyCodeElement("LS_Settings_Controls_Retreat", liveSettings.Hotkey_Retreat, ControlsSettings.eHotkeyFunction.Hotkey_Retreat);
            Hotkey_SwitchMode = CreateKeyCodeElement("LS_Settings_Controls_ChangeMode", liveSettings.Hotkey_SwitchMode, ControlsSettings.eHotkeyFunction.Hotkey_SwitchMode);
            Hotkey_Rotate = CreateKeyCodeElement("LS_Settings_Controls_Rotate", liveSettings.Hotkey_Rotate, ControlsSettings.eHotkeyFunction.Hotkey_Rotate);
            Hotkey_Attack = CreateKeyCodeElement("LS_Settings_Controls_Attack", liveSettings.Hotkey_Attack, ControlsSettings.eHotkeyFunction.Hotkey_Attack);
            Hotkey_FireMode = CreateKeyCodeElement("LS_Settings_Controls_HoldFire", liveSettings.Hotkey_FireMode, ControlsSettings.eHotkeyFunction.Hotkey_FireMode);
            Hotkey_ArtyAttack = CreateKeyCodeElement("LS_Settings_Controls_ArtAttack", liveSettings.Hotkey_ArtyAttack, ControlsSettings.eHotkeyFunction.Hotkey_ArtyAttack);
            Hotkey_OpenTFShop = CreateKeyCodeElement("LS_Settings_Controls_OpenTFShop", liveSettings.Hotkey_OpenTFShop, ControlsSettings.eHotkeyFunction.Hotkey_OpenTFShop);
            Hotkey_AltMode = CreateKeyCodeElement("LS_Settings_Controls_AltMode", liveSettings.Hotkey_AltMod, ControlsSettings.eHotkeyFunction.Hotkey_AltMod);

            CreateHeaderElement("");

            Hotkey_LOSTool = CreateKeyCodeElement("LS_Settings_Controls_LOSTool", liveSettings.Hotkey_LOSTool, ControlsSettings.eHotkeyFunction.Hotkey_LOSTool);
            Hotkey_ToggleGUI = CreateKeyCodeElement("LS_Settings_Controls_ToggleGUI", liveSettings.Hotkey_ToggleGUI, ControlsSettings.eHotkeyFunction.Hotkey_ToggleGUI);
            Hotkey_CamModeChange = CreateKeyCodeElement("LS_Settings_Controls_ChangeCameraMode", liveSettings.Hotkey_CamModeChange, ControlsSettings.eHotkeyFunction.Hotkey_CamModeChange);

            CreateHeaderElement("LS_Settings_Controls_FreeCam");

            // These rows reuse the standard camera label keys. The FreeCam header above them and
            // their function ids are what separate them from the rows created earlier.
            FreeCamera_Forward = CreateKeyCodeElement("LS_Settings_Controls_CameraForward", liveSettings.Hotkey_FreeCamForward, ControlsSettings.eHotkeyFunction.Hotkey_FreeCamForward);
            FreeCamera_Backward = CreateKeyCodeElement("LS_Settings_Controls_CameraBackward", liveSettings.Hotkey_FreeCamBackward, ControlsSettings.eHotkeyFunction.Hotkey_FreeCamBackward);
            FreeCamera_Left = CreateKeyCodeElement("LS_Settings_Controls_CameraLeft", liveSettings.Hotkey_FreeCamLeft, ControlsSettings.eHotkeyFunction.Hotkey_FreeCamLeft);
            FreeCamera_Right = CreateKeyCodeElement("LS_Settings_Controls_CameraRight", liveSettings.Hotkey_FreeCamRight, ControlsSettings.eHotkeyFunction.Hotkey_FreeCamRight);
            FreeCamera_RotLeft = CreateKeyCodeElement("LS_Settings_Controls_CameraRotLeft", liveSettings.Hotkey_FreeCamRotLeft, ControlsSettings.eHotkeyFunction.Hotkey_FreeCamRotLeft);
            FreeCamera_RotRight = CreateKeyCodeElement("LS_Settings_Controls_CameraRotRight", liveSettings.Hotkey_FreeCamRotRight, ControlsSettings.eHotkeyFunction.Hotkey_FreeCamRotRight);
        }

        List<string> GetCameraControlStyleOptions() => new List<string>()
        {
            "LS_CameraControlOriginal",
            "LS_CameraControlZoom"
        };

        /// <summary>
        /// Copies every control into the clone, applies the clone so the change takes effect at
        /// once, raises ControlsTabValuesChanged and marks the tab dirty. A row created in
        /// OnSettingsInitialized but missing here would keep its initial value in the clone.
        /// </summary>
        public override void ValueChangeHandler()
        {
            //Sliders
            liveSettings.MouseScrollSpeed = MouseScrollSpeed.GetValue();
            liveSettings.KeyScrollSpeed = KeyScrollSpeed.GetValue();
            liveSettings.ZoomSpeed = ZoomSpeed.GetValue();
            liveSettings.RotationSpeed = RotationSpeed.GetValue();
            liveSettings.CamFOV = CamFOV.GetValue();

            //Dropdowns
            liveSettings.RetreatOnDoubleTap = RetreatOnDoubleTap.GetIndex() == 1;
            // A toggle counts as on only at index 1; any other index stores false.
            liveSettings.CameraInvertY = CameraInvertY.GetIndex() == 1;
            liveSettings.CameraEdgeScrolling = CameraEdgeScrolling.GetIndex() == 1;

            //CamMovementButtons
            liveSettings.bindDict[ControlsSettings.eHotkeyFunction.Hotkey_CamForward] = Camera_Forward.GetValue();
            liveSettings.bindDict[ControlsSettings.eHotkeyFunction.Hotkey_CamBackward] = Camera_Backward.GetValue();
            liveSettings.bindDict[ControlsSettings.eHotkeyFunction.Hotkey_CamLeft] = Camera_Left.GetValue();
            liveSettings.bindDict[ControlsSettings.eHotkeyFunction.Hotkey_CamRight] = Camera_Right.GetValue();
            liveSettings.bindDict[ControlsSettings.eHotkeyFunction.Hotkey_CamRotLeft] = Camera_RotLeft.GetValue();
            liveSettings.bindDict[ControlsSettings.eHotkeyFunction.Hotkey_CamRotRight] = Camera_RotRight.GetValue();

            //FreeCamMovementButtons
            liveSettings.freecamBindDict[ControlsSettings.eHotkeyFunction.Hotkey_FreeCamForward] = FreeCamera_Forward.GetValue();
            // Free-camera functions are the only ones keyed into freecamBindDict. Everything from
            // here down to the command keys targets bindDict.
            liveSettings.freecamBindDict[ControlsSettings.eHotkeyFunction.Hotkey_FreeCamBackward] = FreeCamera_Backward.GetValue();
            liveSettings.freecamBindDict[ControlsSettings.eHotkeyFunction.Hotkey_FreeCamLeft] = FreeCamera_Left.GetValue();
            liveSettings.freecamBindDict[ControlsSettings.eHotkeyFunction.Hotkey_FreeCamRight] = FreeCamera_Right.GetValue();
            liveSettings.freecamBindDict[ControlsSettings.eHotkeyFunction.Hotkey_FreeCamRotLeft] = FreeCamera_RotLeft.GetValue();
            liveSettings.freecamBindDict[ControlsSettings.eHotkeyFunction.Hotkey_FreeCamRotRight] = FreeCamera_RotRight.GetValue();

            // Assigning through the dictionary indexer adds the function if absent or replaces its
            // earlier binding, so each function ends with exactly the last value written.
            liveSettings.bindDict[ControlsSettings.eHotkeyFunction.Hotkey_CamUp] = Camera_Up.GetValue();
            liveSettings.bindDict[ControlsSettings.eHotkeyFunction.Hotkey_CamDown] = Camera_Down.GetValue();
            liveSettings.bindDict[ControlsSettings.eHotkeyFunction.Hotkey_CamRotation] = Camera_Rotate.GetValue();
            liveSettings.bindDict[ControlsSettings.eHotkeyFunction.Hotkey_CamRotation2] = Camera_Rotate2.GetValue();
            liveSettings.bindDict[ControlsSettings.eHotkeyFunction.Hotkey_CamMove] = Camera_Move.GetValue();

            // Command keys are written in a different order from their creation, but since each
            // goes to its own function key, the order does not change the result.
            liveSettings.bindDict[ControlsSettings.eHotkeyFunction.Hotkey_Pause] = Hotkey_Pause.GetValue();
            liveSettings.bindDict[ControlsSettings.eHotkeyFunction.Hotkey_CamModeChange] = Hotkey_CamModeChange.GetValue();
            liveSettings.bindDict[ControlsSettings.eHotkeyFunction.Hotkey_Stop] = Hotkey_Stop.GetValue();
            liveSettings.bindDict[ControlsSettings.eHotkeyFunction.Hotkey_Reverse] = Hotkey_Reverse.GetValue();
            liveSettings.bindDict[ControlsSettings.eHotkeyFunction.Hotkey_FastMove] = Hotkey_FastMove.GetValue();
            liveSettings.bindDict[ControlsSettings.eHotkeyFunction.Hotkey_Retreat] = Hotkey_Retreat.GetValue();
            liveSettings.bindDict[ControlsSettings.eHotkeyFunction.Hotkey_SwitchMode] = Hotkey_SwitchMode.GetValue();
            liveSettings.bindDict[ControlsSettings.eHotkeyFunction.Hotkey_Rotate] = Hotkey_Rotate.GetValue();
            liveSettings.bindDict[ControlsSettings.eHotkeyFunction.Hotkey_Attack] = Hotkey_Attack.GetValue();
            liveSettings.bindDict[ControlsSettings.eHotkeyFunction.Hotkey_FireMode] = Hotkey_FireMode.GetValue();
            liveSettings.bindDict[ControlsSettings.eHotkeyFunction.Hotkey_ArtyAttack] = Hotkey_ArtyAttack.GetValue();
            liveSettings.bindDict[ControlsSettings.eHotkeyFunction.Hotkey_OpenTFShop] = Hotkey_OpenTFShop.GetValue();
            // The Hotkey_AltMode row writes the Hotkey_AltMod function.
            liveSettings.bindDict[ControlsSettings.eHotkeyFunction.Hotkey_AltMod] = Hotkey_AltMode.GetValue();
            liveSettings.bindDict[ControlsSettings.eHotkeyFunction.Hotkey_LOSTool] = Hotkey_LOSTool.GetValue();
            liveSettings.bindDict[ControlsSettings.eHotkeyFunction.Hotkey_ToggleGUI] = Hotkey_ToggleGUI.GetValue();

            // The clone is applied before the event fires, so handlers of ControlsTabValuesChanged
            // see the clone already applied.
            liveSettings.Apply();

            SettingsManager.active.ControlsTabValuesChanged?.Invoke();
            hasChanges = true;
        }

        /// <summary>
        /// Pushes the clone's values into every row, reading the named Hotkey_ properties rather
        /// than the dictionaries ValueChangeHandler writes. After ReadBackSettings replaces the
        /// clone, this is what makes the new values visible.
        /// </summary>
        public override void RedrawSettings()
        {
            //Sliders
            MouseScrollSpeed.SetValue(liveSettings.MouseScrollSpeed);
            KeyScrollSpeed.SetValue(liveSettings.KeyScrollSpeed);
            ZoomSpeed.SetValue(liveSettings.ZoomSpeed);
            RotationSpeed.SetValue(liveSettings.RotationSpeed);
            CamFOV.SetValue(liveSettings.CamFOV);

            //Options
            RetreatOnDoubleTap.SetIndex(liveSettings.RetreatOnDoubleTap ? 1 : 0);
            CameraEdgeScrolling.SetIndex(liveSettings.CameraEdgeScrolling ? 1 : 0);
            CameraInvertY.SetIndex(liveSettings.CameraInvertY ? 1 : 0);

            //Camera buttons
            Camera_Forward.SetValue(liveSettings.Hotkey_CamForward);
            Camera_Backward.SetValue(liveSettings.Hotkey_CamBackward);
            Camera_Left.SetValue(liveSettings.Hotkey_CamLeft);
            Camera_Right.SetValue(liveSettings.Hotkey_CamRight);
            Camera_RotLeft.SetValue(liveSettings.Hotkey_CamRotLeft);
            Camera_RotRight.SetValue(liveSettings.Hotkey_CamRotRight);

            //FreeCam buttons
            FreeCamera_Forward.SetValue(liveSettings.Hotkey_FreeCamForward);
            FreeCamera_Backward.SetValue(liveSettings.Hotkey_FreeCamBackward);
            FreeCamera_Left.SetValue(liveSettings.Hotkey_FreeCamLeft);
            FreeCamera_Right.SetValue(liveSettings.Hotkey_FreeCamRight);
            FreeCamera_RotLeft.SetValue(liveSettings.Hotkey_FreeCamRotLeft);
            FreeCamera_RotRight.SetValue(liveSettings.Hotkey_FreeCamRotRight);

            //CamControlButtons
            Camera_Up.SetValue(liveSettings.Hotkey_CamUp);
            Camera_Down.SetValue(liveSettings.Hotkey_CamDown);
            Camera_Rotate.SetValue(liveSettings.Hotkey_CamRotation);
            Camera_Rotate2.SetValue(liveSettings.Hotkey_CamRotation2);
            Camera_Move.SetValue(liveSettings.Hotkey_CamMove);

            // Command key rows are refreshed from the named properties. Hotkey_AltMode reads
            // Hotkey_AltMod, the same pairing used when writing.
            Hotkey_CamModeChange.SetValue(liveSettings.Hotkey_CamModeChange);
            Hotkey_Pause.SetValue(liveSettings.Hotkey_Pause);
            Hotkey_Stop.SetValue(liveSettings.Hotkey_Stop);
            Hotkey_Reverse.SetValue(liveSettings.Hotkey_Reverse);
            Hotkey_FastMove.SetValue(liveSettings.Hotkey_FastMove);
            Hotkey_Retreat.SetValue(liveSettings.Hotkey_Retreat);
            Hotkey_SwitchMode.SetValue(liveSettings.Hotkey_SwitchMode);
            Hotkey_Rotate.SetValue(liveSettings.Hotkey_Rotate);
            Hotkey_Attack.SetValue(liveSettings.Hotkey_Attack);
            Hotkey_FireMode.SetValue(liveSettings.Hotkey_FireMode);
            Hotkey_ArtyAttack.SetValue(liveSettings.Hotkey_ArtyAttack);
            Hotkey_OpenTFShop.SetValue(liveSettings.Hotkey_OpenTFShop);
            Hotkey_AltMode.SetValue(liveSettings.Hotkey_AltMod);
            Hotkey_LOSTool.SetValue(liveSettings.Hotkey_LOSTool);
            Hotkey_ToggleGUI.SetValue(liveSettings.Hotkey_ToggleGUI);
        }

        /// <summary>
        /// True from the first ValueChangeHandler call until Apply or Discard clears it.
        /// </summary>
        public override bool HasUnappliedChanges() => hasChanges;

        public override void Apply()
        {
            // The manager receives the edited clone. ReadBackSettings then replaces it with a
            // fresh copy of what the manager stores and redraws every row.
            SettingsManager.active.ApplyControlsSettings(liveSettings);
            ReadBackSettings();
            hasChanges = false;
        }

        public override void Discard(bool reapplySettings = true)
        {
            // With reapplySettings true, the order matters: reading back first means the manager
            // is given its own stored settings, which undoes the edits already applied. With
            // false, only the flag is cleared and the edited clone keeps its values.
            if (reapplySettings)
            {
                ReadBackSettings();
                SettingsManager.active.ApplyControlsSettings(liveSettings);
            }

            hasChanges = false;
        }

        protected override void ReadBackSettings()
        {
            // A fresh Instantiate copy replaces the clone, so earlier edits are dropped;
            // RedrawSettings then shows the copied values.
            liveSettings = Object.Instantiate(SettingsManager.active.controlsSettings);
            RedrawSettings();
        }

        public override void ResetDefaults()
        {
            // Defaults are written into the clone and committed through Apply at once, so
            // hasChanges ends false rather than leaving the reset pending.
            liveSettings.RestoreDefaults();
            Apply();
            RedrawSettings();
        }
    }
}
