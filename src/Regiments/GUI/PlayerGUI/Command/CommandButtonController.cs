/*
 * Base for command-bar buttons. Each frame it polls a configurable hotkey, invokes the button's
 * click when the key goes down and IsValid allows it, and toggles a context icon from IsVisible
 * and IsInContext. The button's interactable state and icon follow IsVisible, refreshed at Start
 * and on every selection change. Subclasses narrow IsVisible, IsValid and IsInContext; the base
 * shows the button for any non-empty selection and never reports context. The hotkey is looked up
 * from controls settings by hotkeyType and re-read whenever those settings change.
 */
using meldefen.Regiments.Platoons;
using meldefen.Regiments.UserActions;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Command
{
    public class CommandButtonController : MonoBehaviour
    {
        public enum eCmdButton
        {
            None,
            Stop,
            Reverse,
            Retreat,
            SwitchMode,
            Rotate,
            Attack,
            FireMode,
            ArtyAttack,
            FastMove,
            Unload
        }

        public Button button;
        public Image icon;
        public Image contextIcon;

        public eCmdButton hotkeyType;
        /// <summary>
        /// KeyCode.None turns the hotkey off; the key is set only by UpdateHotkey and by
        /// subclasses.
        /// </summary>
        public KeyCode hotkeyCode { get; protected set; }

        protected virtual void Start()
        {
            UpdateHotkey();

            UpdateButtonState();
        }

        protected virtual void OnEnable()
        {
            GameQueries.activePlayer.selection.OnSelectionChanged.AddListener( SelectionChangedHandler );
            // Calls the handler immediately so the button reflects the current selection.
            SelectionChangedHandler();

            SettingsManager.active.ControlsSettingsChanged += UpdateHotkey;
        }

        protected virtual void OnDisable()
        {
            GameQueries.activePlayer.selection.OnSelectionChanged.RemoveListener( SelectionChangedHandler );

            SettingsManager.active.ControlsSettingsChanged -= UpdateHotkey;
        }

        protected virtual void Update()
        {
            if( hotkeyCode != KeyCode.None && Input.GetKeyDown( hotkeyCode ) )
            {
                // Invoking onClick makes the hotkey run the same listeners as a mouse click.
                if( IsValid() ) button.onClick.Invoke();
            }

            // Checked every frame rather than on selection change, because context such as a user
            // action or a fire mode can change without a new selection.
            contextIcon.enabled = IsVisible() && IsInContext();
        }

        protected void SelectionChangedHandler()
        {
            UpdateButtonState();
        }

        protected void UpdateButtonState()
        {
            bool vis = IsVisible();
            // The interactable state follows IsVisible only; the input-disabled check in IsValid
            // applies just to the hotkey path.
            button.interactable = vis;
            icon.enabled = vis;
        }

        public virtual bool IsValid()
        {
            // Blocks the hotkey while input is disabled, even when the button is visible.
            if( InputStateController.active.isInputDisabled ) return false;

            if( !IsVisible() ) return false;

            return true;
        }

        public virtual bool IsVisible()
        {
            if( GameQueries.activePlayer.selection.Count == 0 ) return false;

            return true;
        }

        protected virtual bool IsInContext() { return false; }

        protected void UpdateHotkey()
        {
            switch( hotkeyType ) {

                // Any hotkeyType without a case below keeps its previous hotkeyCode.
                default: return;

                case eCmdButton.None:
                    hotkeyCode = KeyCode.None;
                    break;

                case eCmdButton.ArtyAttack:
                    hotkeyCode = SettingsManager.active.controlsSettings.Hotkey_ArtyAttack;
                    break;

                case eCmdButton.Attack:
                    hotkeyCode = SettingsManager.active.controlsSettings.Hotkey_Attack;
                    break;

                case eCmdButton.FireMode:
                    hotkeyCode = SettingsManager.active.controlsSettings.Hotkey_FireMode;
                    break;

                 case eCmdButton.Retreat:
                    hotkeyCode = SettingsManager.active.controlsSettings.Hotkey_Retreat;
                    break;

                case eCmdButton.Reverse:
                    hotkeyCode = SettingsManager.active.controlsSettings.Hotkey_Reverse;
                    break;

                case eCmdButton.FastMove:
                    hotkeyCode = SettingsManager.active.controlsSettings.Hotkey_FastMove;
                    break;

                case eCmdButton.Rotate:
                    hotkeyCode = SettingsManager.active.controlsSettings.Hotkey_Rotate;
                    break;

                case eCmdButton.Stop:
                    hotkeyCode = SettingsManager.active.controlsSettings.Hotkey_Stop;
                    break;

                case eCmdButton.SwitchMode:
                    hotkeyCode = SettingsManager.active.controlsSettings.Hotkey_SwitchMode;
                    break;

                case eCmdButton.Unload:
                    hotkeyCode = SettingsManager.active.controlsSettings.Hotkey_SwitchMode;
                    break;
            
            }
        }
    }
}
