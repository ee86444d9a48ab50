/*
 * Bundles a game mode's parameters, setup panel and parser with a launch flag and an optional hint
 * object, and shows or hides the panel and hint together.
 */
using meldefen.Regiments.GameModes;
using UnityEngine;

namespace meldefen.Regiments.Menu.GUI.SkirmishMenu
{
    public class GMPanelData
    {
        public GameModeParametersBase parameters;
        public GameModeSetupPanelBase panel;
        public GameModeSetupParserBase parser;
        /// <summary>
        /// Copied from the constructor's allowLaunch argument.
        /// </summary>
        public bool isLaunchable;
        /// <summary>
        /// The constructor does not set this, so it stays null unless assigned later, and Hide and
        /// Show then touch only the panel.
        /// </summary>
        public GameObject hintGO;

        public GMPanelData(GameModeParametersBase parameters, GameModeSetupPanelBase panel, GameModeSetupParserBase parser, bool allowLaunch)
        {
            this.parameters = parameters;
            this.panel = panel;
            this.parser = parser;
            isLaunchable = allowLaunch;
        }

        /// <summary>
        /// Hides view elements.
        /// </summary>
        public void Hide()
        {
            panel.gameObject.SetActive(false);
            if (hintGO != null)
            {
                hintGO.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Shows view elements.
        /// </summary>
        public void Show()
        {
            panel.gameObject.SetActive(true);
            if (hintGO != null)
            {
                hintGO.gameObject.SetActive(true);
            }
        }

    }
}
