/*
 * Base for player input actions. It gives short access to the active player, the input state and
 * the current selection, reads the modifier keys, and blocks or restores input.
 */
namespace meldefen.Regiments.UserActions {
    using UnityEngine;
    using Commanders;
    using Platoons;
    using UnityEngine.EventSystems;

    public abstract class UserAction :
        SceneBehaviour {
        
        protected PlayerCommander player {
            get { return GameQueries.activePlayer; }
        }

        protected InputStateController inputState {
            get { return InputStateController.active; }
        }

        protected PlatoonsList selection {
            get { return player.selection; }
        }

        /// <summary>
        /// Read live from the configured Shift key on each access, not stored.
        /// </summary>
        public static bool isAdditive {
            get { return KeyCodeExtensions.IsHeld(SettingsManager.active.controlsSettings.Keys_ShiftMod); }
        }
        
        public static bool isAltMode {
            get { return KeyCodeExtensions.IsHeld(SettingsManager.active.controlsSettings.Hotkey_AltMod); }
        }
        
        public Vector3 selectionCenterOfMass { get { return selection.centerOfMass; } }

        protected bool hasGroupSelected {
            get { return player.hasGroupSelected; }
        }

        /// <summary>
        /// Blocks input, then pauses. RestoreInput undoes both in the reverse order, and each step
        /// is skipped when its manager does not exist.
        /// </summary>
        public static void BlockInput() {
            if (InputStateController.active != null)
                InputStateController.active.BlockInput();
            if (PauseManager.active != null)
                PauseManager.active.Pause(true, true);
        }

        public static void RestoreInput() {
            if (PauseManager.active != null)
                PauseManager.active.RollBack();
            if (InputStateController.active != null)
                InputStateController.active.AllowInput();
        }
    }
}
