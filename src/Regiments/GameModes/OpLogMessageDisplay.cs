/*
 * Shows one op log entry in a fading panel. A message's ApplyTo fills the header and image, plus
 * either the general text block or the phase report columns chosen with SwitchDisplay. Show and
 * Hide fade the canvas group in or out. While the panel is visible, Update closes it on a key or
 * left-click release by switching RegimentManagerPanel back to the manager view.
 */
using meldefen.Fadeables;
using meldefen.Localization;
using meldefen.Regiments.Menu.GUI.CampaignMenu;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GameModes
{
    public class OpLogMessageDisplay : MonoBehaviour
    {
        #region VARIABLES
        private static SingletonAccessor<OpLogMessageDisplay> ia = new SingletonAccessor<OpLogMessageDisplay>(false);

        public IndependentFadeableCanvasGroup ifcg;
        public TextMeshProUGUI header;
        public Image image;
        [Space(10f)]
        public GameObject genTextGO;
        public TextMeshProUGUI body;
        public TextMeshProUGUI author;
        [Space(10f)]
        public GameObject phaseReportGO;
        public TextMeshProUGUI vpCol1;
        public TextMeshProUGUI vpCol2;
        public TextMeshProUGUI vpCol3;
        public TextMeshProUGUI opCol1;
        public TextMeshProUGUI opCol2;
        public TextMeshProUGUI opCol3;
        public GameObject stageDoneLabel;
        #endregion

        #region PROPERTIES
        public static OpLogMessageDisplay active => ia.instance;
        /// <summary>
        /// OpLogEnvelope sets this right before the panel opens, and Update clears it on the first
        /// visible frame.
        /// </summary>
        public bool blockForFrame { get; set; }
        #endregion

        #region MESSAGES
        private void Update()
        {
            // Input is ignored while the canvas group is hidden, so releases elsewhere do nothing
            // here.
            if (!ifcg.isVisible)
            {
                return;
            }

            /// Fix click to open instant close bug
            if (blockForFrame)
            {
                blockForFrame = false;
                return;
            }

            // Closing goes through the panel's view switch rather than through Hide.
            if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Space) ||
               Input.GetKeyUp(KeyCode.Return) || Input.GetMouseButtonUp(0))
            {
                RegimentManagerPanel.active.SetView(RegimentManagerPanel.eViewState.Manager);
            }
        }
        #endregion

        #region FUNCTIONALITY
        public void Show(string headerLocID, string bodyLocID, Sprite sprite = null)
        {
            header.text = LocalizationManager.GetString(headerLocID);
            body.text = LocalizationManager.GetString(bodyLocID);
            image.sprite = sprite;

            Show();
        }

        public void Show()
        {
            ifcg.FadeIn(0.15f);
        }

        public void Hide()
        {
            ifcg.FadeOut(0.15f);
        }

        /// <summary>
        /// True shows the text body and author and hides the report columns; false does the
        /// reverse.
        /// </summary>
        public void SwitchDisplay(bool toStandard)
        {
            if (toStandard)
            {
                genTextGO.SetActiveLazy(true);
                author.gameObject.SetActiveLazy(true);
                phaseReportGO.SetActiveLazy(false);
            }
            else
            {
                genTextGO.SetActiveLazy(false);
                author.gameObject.SetActiveLazy(false);
                phaseReportGO.SetActiveLazy(true);
            }
        }
        #endregion
    }
}
