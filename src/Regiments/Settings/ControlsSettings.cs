/*
 * Holds the player's camera and unit-control preferences and moves them to and from Unity's
 * PlayerPrefs. These are five float tuning values, three on/off flags and a key binding for every
 * hotkey function. Bindings live in two dictionaries keyed by the function enum: the six
 * free-camera functions in one, every other function in the other. Read-only properties index into
 * those dictionaries, SaveToPrefs writes each binding as an int under its own pref key, and
 * LoadFromPrefs puts loaded values back through the dictionary indexers. RestoreDefaults resets
 * values in memory only, so nothing reaches storage until SaveToPrefs runs, and the two
 * CheckForConflicts overloads report whether a key is already used among the main bindings.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.Settings
{
    /// <summary>
    /// Derives from SettingsBase and overrides its save, load, reset and apply members. All state
    /// is plain public fields, so any holder of the instance can change values or dictionary
    /// entries directly between loads and saves.
    /// </summary>
    public class ControlsSettings : SettingsBase
    {
        #region Fields and properties

        /// <summary>
        /// These floats default to 1 in their initializers, in RestoreDefaults and as the fallback
        /// in LoadFromPrefs, so a value never saved reads back as 1. Nothing in this class clamps
        /// them; any range they keep comes from the code that sets them.
        /// </summary>
        public float ZoomSpeed = 1.0f;
        public float MouseScrollSpeed = 1.0f;
        public float KeyScrollSpeed = 1.0f;
        public float RotationSpeed = 1.0f;
        public float CamFOV = 1.0f;

        /// <summary>
        /// The initializer, RestoreDefaults and LoadFromPrefs agree on these defaults: edge
        /// scrolling on, retreat on double tap on, inverted Y off.
        /// </summary>
        public bool CameraEdgeScrolling = true;
        public bool CameraInvertY = false;
        public bool RetreatOnDoubleTap = true;

        /// <summary>
        /// Serves as the key type for both binding dictionaries: the six FreeCam members are stored
        /// only in freecamBindDict and every other member only in bindDict. A new member needs an
        /// entry in one dictionary, a property, a pref key in SettingsPrefKeys and lines in the
        /// save, load and reset methods, or it will be absent from one of those paths.
        /// </summary>
        public enum eHotkeyFunction
        {
            Hotkey_CamForward,
            Hotkey_CamBackward,
            Hotkey_CamLeft,
            Hotkey_CamRight,
            Hotkey_CamUp,
            Hotkey_CamDown,
            Hotkey_CamRotation,
            Hotkey_CamRotation2,
            Hotkey_CamMove,
            Hotkey_Pause,
            Hotkey_Stop,
            Hotkey_Reverse,
            Hotkey_FastMove,
            Hotkey_Retreat,
            Hotkey_SwitchMode,
            Hotkey_Rotate,
            Hotkey_LOSTool,
            Hotkey_Attack,
            Hotkey_FireMode,
            Hotkey_ArtyAttack,
            Hotkey_AltMod,
            Hotkey_OpenTFShop,
            Hotkey_ToggleGUI,
            Hotkey_ToggleCursor,
            Hotkey_CamRotLeft,
            Hotkey_CamRotRight,
            Hotkey_FreeCamForward,
            Hotkey_FreeCamBackward,
            Hotkey_FreeCamLeft,
            Hotkey_FreeCamRight,
            Hotkey_FreeCamRotLeft,
            Hotkey_FreeCamRotRight,
            Hotkey_CamModeChange,
        }

        /// <summary>
        /// Holds every non-free-camera function, 27 entries. The properties below use the indexer
        /// getter, so removing an entry makes the matching property throw KeyNotFoundException.
        /// LoadFromPrefs and RestoreDefaults set entries through the indexer setter, which adds a
        /// key again if it is absent. KeyCode.None marks a function with no key.
        /// </summary>
        public Dictionary<eHotkeyFunction, KeyCode> bindDict = new Dictionary<eHotkeyFunction, KeyCode>()
        {
            { eHotkeyFunction.Hotkey_CamForward,    KeyCode.W },
            { eHotkeyFunction.Hotkey_CamBackward,   KeyCode.S },
            { eHotkeyFunction.Hotkey_CamLeft,       KeyCode.A },
            { eHotkeyFunction.Hotkey_CamRight,      KeyCode.D },
            { eHotkeyFunction.Hotkey_CamRotLeft,    KeyCode.None },
            { eHotkeyFunction.Hotkey_CamRotRight,   KeyCode.None },
            { eHotkeyFunction.Hotkey_CamUp,         KeyCode.Minus },
            { eHotkeyFunction.Hotkey_CamDown,       KeyCode.Plus },
            { eHotkeyFunction.Hotkey_CamRotation,   KeyCode.LeftControl },
            { eHotkeyFunction.Hotkey_CamRotation2,  KeyCode.Mouse2 },
            { eHotkeyFunction.Hotkey_CamMove,       KeyCode.Mouse3 },

            { eHotkeyFunction.Hotkey_Pause,         KeyCode.Space },
            { eHotkeyFunction.Hotkey_Stop,          KeyCode.Z },
            { eHotkeyFunction.Hotkey_Reverse,       KeyCode.R },
            { eHotkeyFunction.Hotkey_FastMove,      KeyCode.F },
            { eHotkeyFunction.Hotkey_Retreat,       KeyCode.Q },
            { eHotkeyFunction.Hotkey_SwitchMode,    KeyCode.X },
            { eHotkeyFunction.Hotkey_Rotate,        KeyCode.V },
            { eHotkeyFunction.Hotkey_LOSTool,       KeyCode.C },
            { eHotkeyFunction.Hotkey_Attack,        KeyCode.E },
            { eHotkeyFunction.Hotkey_FireMode,      KeyCode.H },
            { eHotkeyFunction.Hotkey_ArtyAttack,    KeyCode.T },

            { eHotkeyFunction.Hotkey_AltMod,        KeyCode.LeftAlt },
            { eHotkeyFunction.Hotkey_OpenTFShop,    KeyCode.B },
            { eHotkeyFunction.Hotkey_ToggleGUI,     KeyCode.I },
            { eHotkeyFunction.Hotkey_ToggleCursor,  KeyCode.O },
            
            { eHotkeyFunction.Hotkey_CamModeChange, KeyCode.F1 },

        };

        /// <summary>
        /// Kept apart from bindDict so free-camera keys may reuse keys from the main set without
        /// either CheckForConflicts overload reporting it. W, S, A and D here match the camera
        /// movement keys, and Q and E here match Retreat and Attack there.
        /// </summary>
        public Dictionary<eHotkeyFunction, KeyCode> freecamBindDict = new Dictionary<eHotkeyFunction, KeyCode>()
        {
            { eHotkeyFunction.Hotkey_FreeCamForward,        KeyCode.W },
            { eHotkeyFunction.Hotkey_FreeCamBackward,       KeyCode.S },
            { eHotkeyFunction.Hotkey_FreeCamLeft,           KeyCode.A },
            { eHotkeyFunction.Hotkey_FreeCamRight,          KeyCode.D },
            { eHotkeyFunction.Hotkey_FreeCamRotLeft,        KeyCode.Q },
            { eHotkeyFunction.Hotkey_FreeCamRotRight,       KeyCode.E },
        };
        
        /// <summary>
        /// Each property reads the current dictionary value on every call, so a change to bindDict
        /// shows at once without reloading. They have no setters, so rebinding goes through the
        /// dictionaries themselves.
        /// </summary>
        public KeyCode Hotkey_CamForward => bindDict[eHotkeyFunction.Hotkey_CamForward];
        public KeyCode Hotkey_CamBackward => bindDict[eHotkeyFunction.Hotkey_CamBackward];
        public KeyCode Hotkey_CamLeft => bindDict[eHotkeyFunction.Hotkey_CamLeft];
        public KeyCode Hotkey_CamRight => bindDict[eHotkeyFunction.Hotkey_CamRight];
        public KeyCode Hotkey_CamRotLeft => bindDict[eHotkeyFunction.Hotkey_CamRotLeft];
        public KeyCode Hotkey_CamRotRight => bindDict[eHotkeyFunction.Hotkey_CamRotRight];
        public KeyCode Hotkey_CamUp => bindDict[eHotkeyFunction.Hotkey_CamUp];
        public KeyCode Hotkey_CamDown => bindDict[eHotkeyFunction.Hotkey_CamDown];
        public KeyCode Hotkey_CamRotation => bindDict[eHotkeyFunction.Hotkey_CamRotation];
        public KeyCode Hotkey_CamRotation2 => bindDict[eHotkeyFunction.Hotkey_CamRotation2];
        public KeyCode Hotkey_CamMove => bindDict[eHotkeyFunction.Hotkey_CamMove];
        public KeyCode Hotkey_CamModeChange => bindDict[eHotkeyFunction.Hotkey_CamModeChange];
        /// <summary>
        /// These six read freecamBindDict instead of bindDict; asking bindDict for a FreeCam member
        /// would throw KeyNotFoundException.
        /// </summary>
        public KeyCode Hotkey_FreeCamForward => freecamBindDict[eHotkeyFunction.Hotkey_FreeCamForward];
        public KeyCode Hotkey_FreeCamBackward => freecamBindDict[eHotkeyFunction.Hotkey_FreeCamBackward];
        public KeyCode Hotkey_FreeCamLeft => freecamBindDict[eHotkeyFunction.Hotkey_FreeCamLeft];
        public KeyCode Hotkey_FreeCamRight => freecamBindDict[eHotkeyFunction.Hotkey_FreeCamRight];
        public KeyCode Hotkey_FreeCamRotLeft => freecamBindDict[eHotkeyFunction.Hotkey_FreeCamRotLeft];
        public KeyCode Hotkey_FreeCamRotRight => freecamBindDict[eHotkeyFunction.Hotkey_FreeCamRotRight];
        public KeyCode Hotkey_Pause => bindDict[eHotkeyFunction.Hotkey_Pause];
        public KeyCode Hotkey_Stop => bindDict[eHotkeyFunction.Hotkey_Stop];
        public KeyCode Hotkey_Reverse => bindDict[eHotkeyFunction.Hotkey_Reverse];
        public KeyCode Hotkey_FastMove => bindDict[eHotkeyFunction.Hotkey_FastMove];
        public KeyCode Hotkey_Retreat => bindDict[eHotkeyFunction.Hotkey_Retreat];
        public KeyCode Hotkey_SwitchMode => bindDict[eHotkeyFunction.Hotkey_SwitchMode];
        public KeyCode Hotkey_Rotate => bindDict[eHotkeyFunction.Hotkey_Rotate];
        public KeyCode Hotkey_LOSTool => bindDict[eHotkeyFunction.Hotkey_LOSTool];
        public KeyCode Hotkey_Attack => bindDict[eHotkeyFunction.Hotkey_Attack];
        public KeyCode Hotkey_FireMode => bindDict[eHotkeyFunction.Hotkey_FireMode];
        public KeyCode Hotkey_ArtyAttack => bindDict[eHotkeyFunction.Hotkey_ArtyAttack];


        public KeyCode Hotkey_OpenTFShop => bindDict[eHotkeyFunction.Hotkey_OpenTFShop];
        public KeyCode Hotkey_AltMod => bindDict[eHotkeyFunction.Hotkey_AltMod];
        public KeyCode Hotkey_ToggleGUI => bindDict[eHotkeyFunction.Hotkey_ToggleGUI];
        public KeyCode Hotkey_ToggleCursor => bindDict[eHotkeyFunction.Hotkey_ToggleCursor];

        /// <summary>
        /// Fixed left/right modifier pairs, separate from the rebindable Hotkey_AltMod binding and
        /// never saved or loaded. readonly stops the array references from being replaced, but
        /// their elements can still be written.
        /// </summary>
        public readonly KeyCode[] Keys_AltMod = new KeyCode[] { KeyCode.LeftAlt, KeyCode.RightAlt };
        public readonly KeyCode[] Keys_ControlMod = new KeyCode[] { KeyCode.LeftControl, KeyCode.RightControl };
        public readonly KeyCode[] Keys_ShiftMod = new KeyCode[] { KeyCode.LeftShift, KeyCode.RightShift };
  

        /// <summary>
        /// Writes every float, flag and binding to PlayerPrefs, reading bindings through the
        /// properties, then flushes. Each key string comes from SettingsPrefKeys and must match the
        /// one LoadFromPrefs reads, or a saved value is ignored and the load fallback is used
        /// instead.
        /// </summary>
        public override void SaveToPrefs()
        {
            PlayerPrefs.SetFloat(SettingsPrefKeys.Controls_ZoomSpeed, ZoomSpeed);
            PlayerPrefs.SetFloat(SettingsPrefKeys.Controls_MouseScrollSpeed, MouseScrollSpeed);
            PlayerPrefs.SetFloat(SettingsPrefKeys.Controls_KeyScrollSpeed, KeyScrollSpeed);
            PlayerPrefs.SetFloat(SettingsPrefKeys.Controls_RotationSpeed, RotationSpeed);
            PlayerPrefs.SetFloat(SettingsPrefKeys.Controls_CamFOV, CamFOV);

            // PlayerPrefs has no bool type, so flags are stored as 1 for true and 0 for false.
            // LoadFromPrefs treats exactly 1 as true.
            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_CameraEdgeScrolling, CameraEdgeScrolling ? 1 : 0);
            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_RetreatOnDoubleTap, RetreatOnDoubleTap ? 1 : 0);
            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_CameraInvertY, CameraInvertY ? 1 : 0);

            // A KeyCode is saved as its underlying int, so the stored number follows Unity's
            // KeyCode numbering. For example, Hotkey_CamForward reads bindDict, gets KeyCode.W
            // with the initial bindings, and the cast stores W's integer value.
            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_Hotkey_CamForward, (int)Hotkey_CamForward);
            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_Hotkey_CamBackward, (int)Hotkey_CamBackward);
            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_Hotkey_CamLeft, (int)Hotkey_CamLeft);
            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_Hotkey_CamRight, (int)Hotkey_CamRight);
            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_Hotkey_CamUp, (int)Hotkey_CamUp);
            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_Hotkey_CamDown, (int)Hotkey_CamDown);
            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_Hotkey_CamRotation, (int)Hotkey_CamRotation);
            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_Hotkey_CamRotation2, (int)Hotkey_CamRotation2);
            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_Hotkey_CamMove, (int)Hotkey_CamMove);
            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_Hotkey_CamRotLeft, (int)Hotkey_CamRotLeft);
            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_Hotkey_CamRotRight, (int)Hotkey_CamRotRight);

            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_Hotkey_FreeCamForward, (int)Hotkey_FreeCamForward);
            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_Hotkey_FreeCamBackward, (int)Hotkey_FreeCamBackward);
            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_Hotkey_FreeCamLeft, (int)Hotkey_FreeCamLeft);
            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_Hotkey_FreeCamRight, (int)Hotkey_FreeCamRight);
            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_Hotkey_FreeCamRotLeft, (int)Hotkey_FreeCamRotLeft);
            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_Hotkey_FreeCamRotRight, (int)Hotkey_FreeCamRotRight);

            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_Hotkey_Pause, (int)Hotkey_Pause);
            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_Hotkey_CamModeChange, (int)Hotkey_CamModeChange);
            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_Hotkey_Stop, (int)Hotkey_Stop);
            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_Hotkey_Reverse, (int)Hotkey_Reverse);
            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_Hotkey_FastMove, (int)Hotkey_FastMove);
            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_Hotkey_Retreat, (int)Hotkey_Retreat);
            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_Hotkey_SwitchMode, (int)Hotkey_SwitchMode);
            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_Hotkey_LOSTool, (int)Hotkey_LOSTool);
            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_Hotkey_Rotate, (int)Hotkey_Rotate);
            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_Hotkey_Attack, (int)Hotkey_Attack);
            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_Hotkey_FireMode, (int)Hotkey_FireMode);
            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_Hotkey_ArtyAttack, (int)Hotkey_ArtyAttack);

            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_Hotkey_OpenTFShop, (int)Hotkey_OpenTFShop);
            // The AltMod binding is stored under the key named Controls_Hotkey_AltMode, and
            // LoadFromPrefs reads that same key, so the two stay paired.
            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_Hotkey_AltMode, (int)Hotkey_AltMod);
            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_Hotkey_ToggleGUI, (int) Hotkey_ToggleGUI);
            PlayerPrefs.SetInt(SettingsPrefKeys.Controls_Hotkey_ToggleCursor, (int) Hotkey_ToggleCursor);

            // Flushes the pending PlayerPrefs writes to storage here instead of leaving the write
            // to Unity.
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Reads every value back, and each Get call's second argument is used when its key has
        /// never been written. Loaded bindings go straight into the dictionaries through the
        /// indexer setter, so every function has an entry afterwards, even one that had been
        /// removed.
        /// </summary>
        public override void LoadFromPrefs()
        {
            ZoomSpeed = PlayerPrefs.GetFloat(SettingsPrefKeys.Controls_ZoomSpeed, 1f);
            MouseScrollSpeed = PlayerPrefs.GetFloat(SettingsPrefKeys.Controls_MouseScrollSpeed, 1f);
            KeyScrollSpeed = PlayerPrefs.GetFloat(SettingsPrefKeys.Controls_KeyScrollSpeed, 1f);
            RotationSpeed = PlayerPrefs.GetFloat(SettingsPrefKeys.Controls_RotationSpeed, 1f);
            CamFOV = PlayerPrefs.GetFloat(SettingsPrefKeys.Controls_CamFOV, 1f);

            // Any stored int other than 1 reads as false. A missing key falls back to 1 for the
            // first two flags and 0 for inverted Y. For example, a stored 0 gives false, while no
            // saved edge-scrolling key makes GetInt return 1, which gives true.
            CameraEdgeScrolling = PlayerPrefs.GetInt(SettingsPrefKeys.Controls_CameraEdgeScrolling, 1) == 1;
            RetreatOnDoubleTap = PlayerPrefs.GetInt(SettingsPrefKeys.Controls_RetreatOnDoubleTap, 1) == 1;
            CameraInvertY = PlayerPrefs.GetInt(SettingsPrefKeys.Controls_CameraInvertY, 0) == 1;

            // The int-to-KeyCode cast keeps whatever number was stored, whether or not KeyCode
            // names it, and a missing key yields the fallback written here. For example, with no
            // saved CamLeft key, GetInt returns (int)KeyCode.A and the cast gives KeyCode.A.
            bindDict[eHotkeyFunction.Hotkey_CamForward] = (KeyCode)PlayerPrefs.GetInt(SettingsPrefKeys.Controls_Hotkey_CamForward, (int)KeyCode.W);
            bindDict[eHotkeyFunction.Hotkey_CamBackward] = (KeyCode)PlayerPrefs.GetInt(SettingsPrefKeys.Controls_Hotkey_CamBackward, (int)KeyCode.S);
            bindDict[eHotkeyFunction.Hotkey_CamLeft] = (KeyCode)PlayerPrefs.GetInt(SettingsPrefKeys.Controls_Hotkey_CamLeft, (int)KeyCode.A);
            bindDict[eHotkeyFunction.Hotkey_CamRight] = (KeyCode)PlayerPrefs.GetInt(SettingsPrefKeys.Controls_Hotkey_CamRight, (int)KeyCode.D);
            bindDict[eHotkeyFunction.Hotkey_CamUp] = (KeyCode)PlayerPrefs.GetInt(SettingsPrefKeys.Controls_Hotkey_CamUp, (int)KeyCode.Plus);
            bindDict[eHotkeyFunction.Hotkey_CamDown] = (KeyCode)PlayerPrefs.GetInt(SettingsPrefKeys.Controls_Hotkey_CamDown, (int)KeyCode.Minus);
            bindDict[eHotkeyFunction.Hotkey_CamRotation] = (KeyCode)PlayerPrefs.GetInt(SettingsPrefKeys.Controls_Hotkey_CamRotation, (int)KeyCode.LeftControl);
            bindDict[eHotkeyFunction.Hotkey_CamRotation2] = (KeyCode)PlayerPrefs.GetInt(SettingsPrefKeys.Controls_Hotkey_CamRotation2, (int)KeyCode.Mouse2);
            bindDict[eHotkeyFunction.Hotkey_CamMove] = (KeyCode)PlayerPrefs.GetInt(SettingsPrefKeys.Controls_Hotkey_CamMove, (int)KeyCode.Mouse3);
            bindDict[eHotkeyFunction.Hotkey_CamRotLeft] = (KeyCode)PlayerPrefs.GetInt(SettingsPrefKeys.Controls_Hotkey_CamRotLeft, (int)KeyCode.None);
            bindDict[eHotkeyFunction.Hotkey_CamRotRight] = (KeyCode)PlayerPrefs.GetInt(SettingsPrefKeys.Controls_Hotkey_CamRotRight, (int)KeyCode.None);

            // Free-camera bindings go back into freecamBindDict, not bindDict, matching the
            // dictionary their properties read.
            freecamBindDict[eHotkeyFunction.Hotkey_FreeCamForward] = (KeyCode)PlayerPrefs.GetInt(SettingsPrefKeys.Controls_Hotkey_FreeCamForward, (int)KeyCode.W);
            freecamBindDict[eHotkeyFunction.Hotkey_FreeCamBackward] = (KeyCode)PlayerPrefs.GetInt(SettingsPrefKeys.Controls_Hotkey_FreeCamBackward, (int)KeyCode.S);
            freecamBindDict[eHotkeyFunction.Hotkey_FreeCamLeft] = (KeyCode)PlayerPrefs.GetInt(SettingsPrefKeys.Controls_Hotkey_FreeCamLeft, (int)KeyCode.A);
            freecamBindDict[eHotkeyFunction.Hotkey_FreeCamRight] = (KeyCode)PlayerPrefs.GetInt(SettingsPrefKeys.Controls_Hotkey_FreeCamRight, (int)KeyCode.D);
            freecamBindDict[eHotkeyFunction.Hotkey_FreeCamRotLeft] = (KeyCode)PlayerPrefs.GetInt(SettingsPrefKeys.Controls_Hotkey_FreeCamRotLeft, (int)KeyCode.Q);
            freecamBindDict[eHotkeyFunction.Hotkey_FreeCamRotRight] = (KeyCode)PlayerPrefs.GetInt(SettingsPrefKeys.Controls_Hotkey_FreeCamRotRight, (int)KeyCode.E);

            bindDict[eHotkeyFunction.Hotkey_Pause] = (KeyCode)PlayerPrefs.GetInt(SettingsPrefKeys.Controls_Hotkey_Pause, (int)KeyCode.Space);
            bindDict[eHotkeyFunction.Hotkey_CamModeChange] = (KeyCode)PlayerPrefs.GetInt(SettingsPrefKeys.Controls_Hotkey_CamModeChange, (int)KeyCode.F1);
            bindDict[eHotkeyFunction.Hotkey_Stop] = (KeyCode)PlayerPrefs.GetInt(SettingsPrefKeys.Controls_Hotkey_Stop, (int)KeyCode.Z);
            bindDict[eHotkeyFunction.Hotkey_Reverse] = (KeyCode)PlayerPrefs.GetInt(SettingsPrefKeys.Controls_Hotkey_Reverse, (int)KeyCode.R);
            bindDict[eHotkeyFunction.Hotkey_Retreat] = (KeyCode)PlayerPrefs.GetInt(SettingsPrefKeys.Controls_Hotkey_Retreat, (int)KeyCode.Q);
            bindDict[eHotkeyFunction.Hotkey_FastMove] = (KeyCode)PlayerPrefs.GetInt(SettingsPrefKeys.Controls_Hotkey_FastMove, (int)KeyCode.F);
            bindDict[eHotkeyFunction.Hotkey_SwitchMode] = (KeyCode)PlayerPrefs.GetInt(SettingsPrefKeys.Controls_Hotkey_SwitchMode, (int)KeyCode.X);
            bindDict[eHotkeyFunction.Hotkey_Rotate] = (KeyCode)PlayerPrefs.GetInt(SettingsPrefKeys.Controls_Hotkey_Rotate, (int)KeyCode.V);
            bindDict[eHotkeyFunction.Hotkey_LOSTool] = (KeyCode)PlayerPrefs.GetInt(SettingsPrefKeys.Controls_Hotkey_LOSTool, (int)KeyCode.C);
            bindDict[eHotkeyFunction.Hotkey_Attack] = (KeyCode)PlayerPrefs.GetInt(SettingsPrefKeys.Controls_Hotkey_Attack, (int)KeyCode.E);
            bindDict[eHotkeyFunction.Hotkey_FireMode] = (KeyCode)PlayerPrefs.GetInt(SettingsPrefKeys.Controls_Hotkey_FireMode, (int)KeyCode.H);
            bindDict[eHotkeyFunction.Hotkey_ArtyAttack] = (KeyCode)PlayerPrefs.GetInt(SettingsPrefKeys.Controls_Hotkey_ArtyAttack, (int)KeyCode.T);

            bindDict[eHotkeyFunction.Hotkey_OpenTFShop] = (KeyCode)PlayerPrefs.GetInt(SettingsPrefKeys.Controls_Hotkey_OpenTFShop, (int)KeyCode.B);
            bindDict[eHotkeyFunction.Hotkey_AltMod] = (KeyCode)PlayerPrefs.GetInt(SettingsPrefKeys.Controls_Hotkey_AltMode, (int)KeyCode.LeftAlt);
            bindDict[eHotkeyFunction.Hotkey_ToggleGUI] = (KeyCode)PlayerPrefs.GetInt(SettingsPrefKeys.Controls_Hotkey_ToggleGUI, (int)KeyCode.I);
            bindDict[eHotkeyFunction.Hotkey_ToggleCursor] = (KeyCode)PlayerPrefs.GetInt(SettingsPrefKeys.Controls_Hotkey_ToggleCursor, (int)KeyCode.O);
        }

        /// <summary>
        /// Resets every field and binding in memory without touching PlayerPrefs. Calling
        /// SaveToPrefs afterwards is what makes the reset survive the next LoadFromPrefs.
        /// </summary>
        public override void RestoreDefaults()
        {
            ZoomSpeed = 1.0f;
            MouseScrollSpeed = 1.0f;
            KeyScrollSpeed = 1.0f;
            RotationSpeed = 1.0f;
            CamFOV = 1.0f;

            CameraEdgeScrolling = true;
            RetreatOnDoubleTap = true;
            CameraInvertY = false;

            // Entries are overwritten in place instead of replacing the dictionaries, so other
            // code holding a reference to bindDict or freecamBindDict sees the new values.
            bindDict[eHotkeyFunction.Hotkey_CamForward] = KeyCode.W;
            bindDict[eHotkeyFunction.Hotkey_CamBackward] = KeyCode.S;
            bindDict[eHotkeyFunction.Hotkey_CamLeft] = KeyCode.A;
            bindDict[eHotkeyFunction.Hotkey_CamRight] = KeyCode.D;
            bindDict[eHotkeyFunction.Hotkey_CamRotLeft] = KeyCode.N;
            bindDict[eHotkeyFunction.Hotkey_CamRotRight] = KeyCode.M;
            bindDict[eHotkeyFunction.Hotkey_CamUp] = KeyCode.Plus;
            bindDict[eHotkeyFunction.Hotkey_CamDown] = KeyCode.Minus;
            bindDict[eHotkeyFunction.Hotkey_CamRotation] = KeyCode.LeftControl;
            bindDict[eHotkeyFunction.Hotkey_CamRotation2] = KeyCode.Mouse2;
            bindDict[eHotkeyFunction.Hotkey_CamMove] = KeyCode.Mouse3;

            freecamBindDict[eHotkeyFunction.Hotkey_FreeCamForward] = KeyCode.W;
            freecamBindDict[eHotkeyFunction.Hotkey_FreeCamBackward] = KeyCode.S;
            freecamBindDict[eHotkeyFunction.Hotkey_FreeCamLeft] = KeyCode.A;
            freecamBindDict[eHotkeyFunction.Hotkey_FreeCamRight] = KeyCode.D;
            freecamBindDict[eHotkeyFunction.Hotkey_FreeCamRotLeft] = KeyCode.Q;
            freecamBindDict[eHotkeyFunction.Hotkey_FreeCamRotRight] = KeyCode.E;

            bindDict[eHotkeyFunction.Hotkey_Pause] = KeyCode.Space;
            bindDict[eHotkeyFunction.Hotkey_CamModeChange] = KeyCode.F1;
            bindDict[eHotkeyFunction.Hotkey_Stop] = KeyCode.Z;
            bindDict[eHotkeyFunction.Hotkey_Reverse] = KeyCode.R;
            bindDict[eHotkeyFunction.Hotkey_Retreat] = KeyCode.Q;
            bindDict[eHotkeyFunction.Hotkey_FastMove] = KeyCode.F;
            bindDict[eHotkeyFunction.Hotkey_SwitchMode] = KeyCode.X;
            bindDict[eHotkeyFunction.Hotkey_Rotate] = KeyCode.V;
            bindDict[eHotkeyFunction.Hotkey_LOSTool] = KeyCode.C;
            bindDict[eHotkeyFunction.Hotkey_Attack] = KeyCode.E;
            bindDict[eHotkeyFunction.Hotkey_FireMode] = KeyCode.H;
            bindDict[eHotkeyFunction.Hotkey_ArtyAttack] = KeyCode.T;

            bindDict[eHotkeyFunction.Hotkey_AltMod] = KeyCode.LeftAlt;
            bindDict[eHotkeyFunction.Hotkey_OpenTFShop] = KeyCode.B;
            bindDict[eHotkeyFunction.Hotkey_ToggleGUI] = KeyCode.I;
            bindDict[eHotkeyFunction.Hotkey_ToggleCursor] = KeyCode.O;
        }

        public override void Apply()
        {
        }

        /// <summary>
        /// Returns true as soon as any main binding equals keyCode, including the binding of a
        /// function being rebound, and false otherwise; freecamBindDict is not searched. With the
        /// initial bindings, KeyCode.E returns true from Attack, KeyCode.Q returns true from
        /// Retreat, and KeyCode.None returns true because CamRotLeft and CamRotRight start unbound.
        /// </summary>
        public bool CheckForConflicts(KeyCode keyCode)
        {
            foreach (var kvp in bindDict)
            {
                if (kvp.Value == keyCode)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Works like the overload above but skips the entry of the given function, so keeping its
        /// current key is not a conflict. With the initial bindings, (Hotkey_Attack, KeyCode.E)
        /// returns false because the only match is Attack itself, while (Hotkey_Stop, KeyCode.E)
        /// returns true.
        /// </summary>
        public bool CheckForConflicts(eHotkeyFunction hotkey, KeyCode keyCode)
        {
            // Any free-camera function returns false before the scan, so a free-camera key is
            // never reported as clashing. For example, (Hotkey_FreeCamLeft, KeyCode.E) is false
            // even though Attack uses E.
            if (hotkey == eHotkeyFunction.Hotkey_FreeCamForward ||
                hotkey == eHotkeyFunction.Hotkey_FreeCamBackward ||
                hotkey == eHotkeyFunction.Hotkey_FreeCamLeft ||
                hotkey == eHotkeyFunction.Hotkey_FreeCamRight ||
                hotkey == eHotkeyFunction.Hotkey_FreeCamRotLeft ||
                hotkey == eHotkeyFunction.Hotkey_FreeCamRotRight
            )
                return false;

            foreach (var kvp in bindDict)
            {
                // Both tests are needed: the key test excludes the function's own entry, and a
                // match on any other entry ends the search with true.
                if (kvp.Key != hotkey && kvp.Value == keyCode)
                    return true;
            }

            // Reached only when no other main function uses keyCode. This includes KeyCode.None
            // when no other main entry is unbound.
            return false;
        }
        #endregion
    }
}
