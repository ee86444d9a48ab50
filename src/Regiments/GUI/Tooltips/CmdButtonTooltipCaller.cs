/*
 * Extends the plain text tooltip for command buttons. The tooltip appears only while the button
 * can be used, and the button's hotkey is appended in bold. For the retreat button it is written
 * as a double press when retreat-on-double-tap is turned on.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using meldefen.Localization;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.GUI.PlayerGUI.Command;

namespace meldefen.Regiments.GUI.Tooltips
{
    public class CmdButtonTooltipCaller : TooltipCaller
    {
        public CommandButtonController cmdButt;

        /// <summary>
        /// Unity calls this in the editor when the component is added or reset; it fills in the
        /// button from the same GameObject if none is assigned.
        /// </summary>
        private void Reset()
        {
            if (cmdButt == null)
                cmdButt = GetComponent<CommandButtonController>();
        }

        public override void ShowPopUp()
        {
            if (cmdButt.button.enabled && cmdButt.button.interactable && cmdButt.IsVisible())
            {
                if (cmdButt is RetreatButtonController && SettingsManager.active.controlsSettings.RetreatOnDoubleTap)
                {
                    // Example: text "Fall back" with hotkey R gives "Fall back <b>(2xR)</b>"; with
                    // KeyCode.None the text is shown unchanged.
                    ButtonTooltip.instance.Show(cmdButt.hotkeyCode == KeyCode.None ? text : text + " <b>(2x" + cmdButt.hotkeyCode + ")</b>");
                }
                else
                {
                    ButtonTooltip.instance.Show(cmdButt.hotkeyCode == KeyCode.None ? text : text + " <b>(" + cmdButt.hotkeyCode + ")</b>");
                }
                ButtonTooltip.instance.SetPivot(pivot);
            }
            else
            {
                // A button that cannot be used hides any tooltip instead of showing one.
                HidePopUp();
            }
        }
    }
}
