/*
 * Ties the map-loading lifecycle to the loading screen and canvas fades. It subscribes to
 * MapLoadingController's static events in Awake and unsubscribes in OnDestroy. Loading shows the
 * load screen with the localized map and game-mode names, and each progress step updates it.
 * Post-setup fades to the player HUD and hides the load screen, and unloading fades to black and
 * then to the main menu.
 */
using meldefen.Localization;
using meldefen.Regiments.Menu.GUI.SkirmishMenu;
using UnityEngine;
using UnityEngine.Assertions;

namespace meldefen.Regiments.SceneManagement
{
    public class MapLoadingProgress : MonoBehaviour
    {
        private void Awake()
        {
            // These lists are created by MapLoadingController.PrepareStuff.
            MapLoadingController.SceneLoading += SceneLoadingHandler;
            MapLoadingController.ProgressStep += ProgressStepHandler;
            MapLoadingController.SceneActivated += SceneActivatedHandler;
            MapLoadingController.SceneSetUp += SceneSetupHandler;
            MapLoadingController.ScenePostSetUp += ScenePostSetupHandler;
            MapLoadingController.SceneUnloading += SceneUnloadingHandler;
            MapLoadingController.SceneUnloaded += SceneUnloadedHandler;
        }

        private void OnDestroy()
        {
            MapLoadingController.SceneLoading -= SceneLoadingHandler;
            MapLoadingController.ProgressStep -= ProgressStepHandler;
            MapLoadingController.SceneActivated -= SceneActivatedHandler;
            MapLoadingController.SceneSetUp -= SceneSetupHandler;
            MapLoadingController.ScenePostSetUp -= ScenePostSetupHandler;
            MapLoadingController.SceneUnloading -= SceneUnloadingHandler;
            MapLoadingController.SceneUnloaded -= SceneUnloadedHandler;
        }

        void SceneLoadingHandler()
        {
            // Relies on activeScene and activeGMParameters being set, which the load coroutine
            // does before raising SceneLoading.
            var mapName = LocalizationManager.GetString(MapLoadingController.active.activeScene.nameLocID);
            var gameModeName = LocalizationManager.GetString(MapLoadingController.active.activeGMParameters.nameLocID);
            LoadProgressController.active.Show(mapName, gameModeName);
        }

        void SceneActivatedHandler()
        {
        }

        void ProgressStepHandler(int progress)
        {
            LoadProgressController.active.DisplayProgress(progress);
        }

        void SceneSetupHandler()
        {
        }

        void ScenePostSetupHandler()
        {
            // The HUD fade takes 1.33 s and the load screen hides once setup fully finishes;
            // unloading uses a near-instant 0.01 s fade to black.
            FadeGroupTransitionManager.active.TransitionTo(eCanvasMarkers.PlayerHUD, 1.33f);
            LoadProgressController.active.Hide();
        }

        void SceneUnloadingHandler()
        {
            FadeGroupTransitionManager.active.TransitionTo(eCanvasMarkers.FadeToBlack, 0.01f);
        }

        void SceneUnloadedHandler()
        {
            FadeGroupTransitionManager.active.TransitionTo(eCanvasMarkers.MainMenu);
        }
    }
}
