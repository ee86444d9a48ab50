using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Localization;
using meldefen.Player;
using meldefen.Regiments;
using meldefen.Regiments.GUI;
using meldefen.Regiments.GUI.PlayerGUI.Command;
using meldefen.Regiments.GUI.PlayerGUI.Regiment;
using meldefen.Regiments.MissionScript;
using meldefen.Regiments.Cameras;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.Settings;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace meldefen.Tests
{
    public class TutorialTests : IDisposable
    {
        readonly List<string> errors = new List<string>();
        MainMenuScene scene;

        public TutorialTests()
        {
            GameRestart.Run();
            Application.logMessageReceived += Log;
        }

        public void Dispose()
        {
            Application.logMessageReceived -= Log;
            EngineLoop.Reset();
        }

        void Log(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Exception) errors.Add(condition + "\n" + stackTrace);
        }

        void NoErrors() => Assert.True(errors.Count == 0, string.Join("\n", errors));

        /// <summary>
        /// The main menu's button opens the Tutorials screen; the chain's option loads the map with
        /// its mode parameters and setup.
        /// </summary>
        void Load(int chain)
        {
            scene = MainMenuScene.Build(s => s.steamManager.DISABLE_STEAMSTUFF = true);
            // The pointer rests mid-screen, off the edges that scroll the camera.
            Input.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f));
            bool finished = false;
            scene.logoSequence.LogoSequenceFinished += () => finished = true;
            Assert.True(EngineLoop.RunUntil(() => finished, 2000));
            EngineLoop.RunFrames(10);

            scene.tutorialsButton.onClick.Invoke();
            EngineLoop.RunFrames(60);
            Assert.True(scene.menuGroups[eCanvasMarkers.Tutorials].gameObject.activeInHierarchy);
            var option = scene.tutorialOptions[chain];
            option.button.onClick.Invoke();
            Assert.True(EngineLoop.RunUntil(() => errors.Count > 0 || MapLoadingController.active.isPostSetupComplete, 1000));
            NoErrors();
            Assert.Same(scene.tutorialMap, MapLoadingController.active.activeScene);
            Assert.Same(option.gmParams, GameController.active.gmParams);
            Assert.Same(option.gmSetup, GameController.active.gmSetup);
        }

        /// <summary>Frames run until the tutorial panel shows the message, as a user reads it.</summary>
        void Shows(string locID, int maxFrames = 500)
        {
            var text = LocalizationManager.GetString(locID);
            EngineLoop.RunUntil(() => errors.Count > 0 || TutorialMessagePanel.active.GetComponentInChildren<TextMeshProUGUI>()?.text == text, maxFrames);
            NoErrors();
            Assert.Equal(text, TutorialMessagePanel.active.GetComponentInChildren<TextMeshProUGUI>()?.text);
        }

        /// <summary>Frames run until the panel's hint shows the text.</summary>
        void HintShows(string locID, int maxFrames = 500)
        {
            var text = LocalizationManager.GetString(locID);
            TMP_Text Hint() => TutorialMessagePanel.active.GetComponentsInChildren<TextMeshProUGUI>().FirstOrDefault(t => t.name == "conditionHint");
            EngineLoop.RunUntil(() => errors.Count > 0 || Hint()?.text == text, maxFrames);
            NoErrors();
            Assert.Equal(text, Hint()?.text);
        }

        /// <summary>The panel's proceed button, clicked.</summary>
        void Proceed()
        {
            var button = TutorialMessagePanel.active.GetComponentInChildren<Button>();
            Assert.NotNull(button);
            button.onClick.Invoke();
        }

        /// <summary>A key held for some frames, then released.</summary>
        static void Hold(KeyCode key, int frames)
        {
            Input.SetKey(key, true);
            EngineLoop.RunFrames(frames);
            Input.SetKey(key, false);
            EngineLoop.RunFrame();
        }

        /// <summary>A click of the mouse button at a point of the map, through the main camera.</summary>
        static void Click(Vector3 worldPos, int button = 0)
        {
            Input.SetMousePosition(CameraMarkerManager.GetCamera(eCameraMarkers.Main).WorldToScreenPoint(worldPos));
            EngineLoop.RunFrames(2);
            Input.SetMouseButton(button, true);
            EngineLoop.RunFrames(2);
            Input.SetMouseButton(button, false);
            EngineLoop.RunFrames(2);
            Input.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f));
        }

        /// <summary>
        /// The advanced tutorial: welcome, then the platoon types shown one after the other, up to
        /// the hint to move the mechanized platoon in its special mode. The path stops there for
        /// now: the platoon the script events spawn has no special mode.
        /// </summary>
        [Fact]
        public void TheAdvancedTutorialRunsThroughItsSteps()
        {
            Load(1);
            Shows("LS_TutAdvanced_Welcome");
            Proceed();
            Shows("LS_TutAdvanced_Types_1");
            Proceed();
            Shows("LS_TutAdvanced_Types_2");
            Proceed();
            Shows("LS_TutAdvanced_Types_3");
            Proceed();
            Shows("LS_TutAdvanced_Types_4");
            Proceed();
            HintShows("LS_TutAdvanced_Types_Hint");
        }

        /// <summary>
        /// The session tutorial: welcome, then deployment up to the hint to deploy a platoon in the
        /// marked zone, where the chain waits while nothing is deployed. The path stops there for
        /// now: deploying teleports the platoon, and PlatoonCore.Teleport hides the move effects
        /// that the blank visual rig leaves out.
        /// </summary>
        [Fact]
        public void TheSessionTutorialRunsThroughItsSteps()
        {
            Load(2);
            Shows("LS_TutSession_Welcome");
            Proceed();
            Shows("LS_TutSession_Deploy_1");
            Proceed();
            Shows("LS_TutSession_Deploy_2");
            Proceed();
            HintShows("LS_TutSession_Deploy_2_Hint");
            // Nothing is deployed: the chain waits on this step.
            EngineLoop.RunFrames(300);
            HintShows("LS_TutSession_Deploy_2_Hint", 1);
        }

        /// <summary>
        /// The basic tutorial: welcome, the camera steps (move, rotate, zoom) through the camera's
        /// own keys and wheel, a step's wait left unmet keeping the chain on it; the first platoon
        /// selected with a click and moved with a right click into the marked zone, up to the
        /// rotate step. The path stops there for now: the player's platoons are squads, whose mover
        /// counts any end rotation as reached, and a vehicle needs a model with a hull marker.
        /// </summary>
        [Fact]
        public void TheBasicTutorialRunsThroughItsSteps()
        {
            Load(0);
            Shows("LS_TutBasic_Welcome");
            Proceed();
            Shows("LS_TutBasic_CamMoveBasic");
            // The camera stays put: the chain waits on this step.
            EngineLoop.RunFrames(400);
            Shows("LS_TutBasic_CamMoveBasic", 1);
            var controls = SettingsManager.active.controlsSettings;
            Hold(controls.Hotkey_CamForward, 10);
            Shows("LS_TutBasic_CamRotate");
            Hold(controls.Hotkey_CamRotLeft, 200);
            Shows("LS_TutBasic_CamZoom");
            Input.SetAxis("Mouse ScrollWheel", 1);
            EngineLoop.RunFrames(200);
            Input.SetAxis("Mouse ScrollWheel", 0);
            Shows("LS_TutBasic_Plt1Spawn");
            Proceed();
            Shows("LS_TutBasic_SelectSingle");
            var plt1 = GameQueries.activePlayer.subordinatePlatoons.Single();
            Click(plt1.position);
            Shows("LS_TutBasic_StatusPanel");
            Proceed();
            Shows("LS_TutBasic_MoveSingle");
            var mpa = UnityEngine.Object.FindObjectOfType<TutorialBasicMPA>();
            Click(mpa.waypoint1.worldPos, 1);
            Shows("LS_TutBasic_CommandPanel", 5000);
            Proceed();
            Shows("LS_TutBasic_MoveFast");
            Proceed();
            Shows("LS_TutBasic_Rotate");
        }
    }
}
