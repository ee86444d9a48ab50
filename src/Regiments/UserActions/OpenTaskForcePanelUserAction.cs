/*
 * Opens and closes the task force shop panel with a hotkey. Each scene update first refreshes
 * tfOpenable, which needs free slots and at least one article whose regiment is available to the
 * active player. Then, only in normal input state with the player HUD visible, Escape or the
 * hotkey hides a visible shop, and the hotkey shows a hidden one.
 */
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GUI.PlayerGUI.Regiment;
using meldefen.Regiments.Shopping;
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
    public class OpenTaskForcePanelUserAction : UserAction
    {
        public static OpenTaskForcePanelUserAction active { get { return ia.instance; } }
        public bool tfOpenable { get; protected set; }
        private TaskForceShop regShop;

        protected override void Start()
        {
            base.Start();
            regShop = GameQueries.activePlayer.tfShop;
        }

        protected override void SceneUpdate()
        {
            base.SceneUpdate();

            // Computed before the early returns, so tfOpenable stays current even when input is
            // not normal.
            tfOpenable = regShop.areFreeSlotsAvailable
                         && regShop.taskForceArticles.Exists(rai => rai.IsRegimentAvailableFor(GameQueries.activePlayer));

            if (!inputState.isNormal) return;
            if (!FadeGroupMarkerManager.GetFadeGroup(eCanvasMarkers.PlayerHUD).isVisible) return;
            if (FadeGroupMarkerManager.GetFadeGroup(eCanvasMarkers.TaskForceShop).isVisible)
            {
                if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(SettingsManager.active.controlsSettings.Hotkey_OpenTFShop))
                {
                    TaskForceShopPanel.active.Hide();
                }
            }
            else
            {
                // Disabled input blocks only opening; the closing branch above does not check it.
                if (inputState.isInputDisabled) return;
                if (!tfOpenable) return;
                if (!Input.GetKeyUp(SettingsManager.active.controlsSettings.Hotkey_OpenTFShop)) return;
                TaskForceShopPanel.active.Show();
            }
        }

        private static SceneSingletonAccessor<OpenTaskForcePanelUserAction>
            ia = new SceneSingletonAccessor<OpenTaskForcePanelUserAction>();
    }
}
