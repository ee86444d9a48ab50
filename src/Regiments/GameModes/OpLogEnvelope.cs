/*
 * Draws one row of the op log list. Init hands the row's widgets to its message, and the message
 * fills them in. A click marks the message read and redraws the row. For full-display messages it
 * also loads the message into OpLogMessageDisplay and switches the panel to the op log view.
 */
using meldefen.Regiments.Menu.GUI.CampaignMenu;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GameModes
{
    public class OpLogEnvelope : MonoBehaviour
    {
        #region VARIABLES
        public TextMeshProUGUI phaseTime;
        public TextMeshProUGUI header;
        public Image icon;
        public Button button;
        public Image impBkg;

        protected OpLogMessage opLogMessage;
        protected int phaseID;
        #endregion

        #region MESSAGES
        private void OnEnable()
        {
            button.onClick.AddListener(ButtonClickHandler);
        }

        private void OnDisable()
        {
            button.onClick.RemoveListener(ButtonClickHandler);
        }
        #endregion

        #region FUNCTIONALITY
        public void Init(OpLogMessage opLogMessage)
        {
            this.opLogMessage = opLogMessage;
            opLogMessage.ApplyTo(this);

            // Entries without a full display are marked read when first listed, and their button
            // is disabled.
            if (!opLogMessage.useMsgDisplay)
            {
                opLogMessage.isRead = true;
                button.interactable = false;
            }
        }
        #endregion

        #region HANDLERS
        private void ButtonClickHandler()
        {
            opLogMessage.isRead = true;
            opLogMessage.ApplyTo(this);

            if (opLogMessage.useMsgDisplay)
            {
                // Set before showing, so the display's Update skips this frame and the release
                // from this click does not also close it.
                OpLogMessageDisplay.active.blockForFrame = true;
                opLogMessage.ApplyTo(OpLogMessageDisplay.active);
                RegimentManagerPanel.active.SetView(RegimentManagerPanel.eViewState.OpLog);
            }
        }
        #endregion

    }
}
