using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Player;
using meldefen.Regiments;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.GUI.PlayerGUI.Command;
using meldefen.Regiments.GUI.PlayerGUI.Regiment;
using meldefen.Regiments.Menu.GUI;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.Settings;
using meldefen.Regiments.UserActions;
using meldefen.Regiments.Zones;
using TMPro;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace meldefen.Tests
{
    /// <summary>
    /// Commanding units through the player's controls and HUD in a skirmish battle: the test
    /// drives the stand-in's Input (a click on the ground is a ray from the main camera) and the
    /// UI's own events.
    /// </summary>
    public class CommandTests : IDisposable
    {
        readonly List<string> errors = new List<string>();

        public CommandTests()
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

        void NoErrors() => Assert.True(errors.Count == 0, string.Join("\n----\n", errors.Distinct().Take(3)));

        /// <summary>The skirmish mode's battle from the start button to its post-setup.</summary>
        internal static MainMenuScene StartBattle(int mode, List<string> errors)
        {
            PlayerPrefs.SetInt(SettingsPrefKeys.Skirmish_LastGameMode, mode);
            var scene = MainMenuScene.Build(s => s.steamManager.DISABLE_STEAMSTUFF = true);
            bool finished = false;
            scene.logoSequence.LogoSequenceFinished += () => finished = true;
            Assert.True(EngineLoop.RunUntil(() => finished, 2000));
            EngineLoop.RunFrames(10);
            scene.startButton.onClick.Invoke();
            EngineLoop.RunUntil(() => errors.Count > 0 || MapLoadingController.active.isPostSetupComplete, 1000);
            EngineLoop.RunFrames(5);
            return scene;
        }

        static Camera MainCam => CameraMarkerManager.GetCamera(eCameraMarkers.Main);

        internal static void PointAt(Vector3 world)
        {
            Input.SetMousePosition(MainCam.WorldToScreenPoint(world));
            EngineLoop.RunFrames(2);
        }

        internal static void Click(int button, Vector3 world)
        {
            PointAt(world);
            Input.SetMouseButton(button, true);
            EngineLoop.RunFrame();
            Input.SetMouseButton(button, false);
            EngineLoop.RunFrames(20);
        }

        static void Press(params KeyCode[] keys)
        {
            foreach (var key in keys) { Input.SetKey(key, true); EngineLoop.RunFrame(); }
            foreach (var key in keys.Reverse()) { Input.SetKey(key, false); EngineLoop.RunFrame(); }
            EngineLoop.RunFrames(20);
        }

        static List<string> Commands(PlatoonCore plt) => plt.ai.GetCommandDebugInfo().ToList();

        /// <summary>
        /// In an Attack battle, the player's platoon is commanded through the controls: a click
        /// selects it, a right click on the ground orders it there, Ctrl+1 forms a group
        /// that 1 selects again, the stop button and a stop key rebound in ControlsSettings cancel
        /// its order, and the retreat button sends it back at once. The placeholder camera looks
        /// past the spawn zone, so the clicks fall where the main camera projects the points.
        /// </summary>
        [Fact]
        public void ThePlayersPlatoonIsSelectedMovedGroupedStoppedAndRetreated()
        {
            StartBattle(0, errors);
            NoErrors();
            Press(SettingsManager.active.controlsSettings.Hotkey_Pause);
            var player = GameQueries.activePlayer;
            var plt = player.subordinatePlatoons[0];
            var panel = CommandPanel.active;

            Click(0, plt.position);
            Assert.Equal(new[] { plt }, player.selection.list);

            // On the map, away from the enemy, so that no enemy label lies under the cursor.
            var enemies = GameQueries.allPlatoons.Where(p => p.side != plt.side).ToList();
            var away = Enumerable.Range(0, 8).Select(i => Quaternion.Euler(0f, 45f * i, 0f) * Vector3.forward)
                .Where(d => MapInfo.IsPointOnMap(plt.position + d * 150f)).OrderByDescending(d => enemies.Min(e => Vector3.Distance(e.position, plt.position + d * 80f))).First();
            var target = plt.position + away * 40f;
            Click(1, target);
            Assert.True(plt.ai.HasCommand<MoveCommand>());
            Assert.Contains(plt.ai.GetTargetedCommandsDestinations(), d => Vector3.Distance(d, target) < 1f);

            Press(KeyCode.LeftControl, KeyCode.Alpha1);
            Click(0, plt.position + away * 150f);
            Assert.Empty(player.selection.list);
            Press(KeyCode.Alpha1);
            Assert.Equal(new[] { plt }, player.selection.list);

            Click(1, plt.position + away * 60f);
            Assert.NotEmpty(Commands(plt));
            panel.stopCmdButton.button.onClick.Invoke();
            EngineLoop.RunFrames(2);
            Assert.Empty(Commands(plt));

            var settings = SettingsManager.active.controlsSettings;
            settings.bindDict[ControlsSettings.eHotkeyFunction.Hotkey_Stop] = KeyCode.K;
            SettingsManager.active.ApplyControlsSettings(settings);
            Click(1, plt.position + away * 80f);
            Assert.NotEmpty(Commands(plt));
            Press(KeyCode.K);
            Assert.Empty(Commands(plt));

            Assert.True(panel.retreatModCmdButton.button.interactable);
            panel.retreatModCmdButton.button.onClick.Invoke();
            EngineLoop.RunFrames(2);
            Assert.True(plt.isRetreating);
            NoErrors();
        }
    }
}
