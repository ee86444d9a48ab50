using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Player;
using meldefen.Regiments;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.Settings;
using UnityEngine;
using Xunit;

namespace meldefen.Tests
{
    /// <summary>
    /// What the tests that launch the game share: each test starts as a new launch (GameRestart),
    /// the exceptions logged meanwhile are kept in <see cref="errors"/>, the main menu is reached
    /// through the logo sequence, a skirmish battle from the start button, and the player's input
    /// goes through the stand-in's Input (a click on the ground is a ray from the main camera).
    /// </summary>
    public abstract class LaunchHarness : IDisposable
    {
        protected readonly List<string> errors = new List<string>();
        protected readonly string saveFolder;
        protected MainMenuScene scene;
        readonly bool errorLogsCount;
        readonly int menuFrames;

        /// <param name="errorLogsCount">Errors logged count as well as exceptions.</param>
        /// <param name="menuFrames">Frames that <see cref="Launch()"/> runs once the main menu shows.</param>
        protected LaunchHarness(bool errorLogsCount = false, int menuFrames = 10)
        {
            this.errorLogsCount = errorLogsCount;
            this.menuFrames = menuFrames;
            saveFolder = GameRestart.Run();
            Application.logMessageReceived += Log;
        }

        public void Dispose()
        {
            Application.logMessageReceived -= Log;
            EngineLoop.Reset();
        }

        protected virtual void Log(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Exception || errorLogsCount && type == LogType.Error) errors.Add(condition + "\n" + stackTrace);
        }

        protected void NoErrors() => Assert.True(errors.Count == 0, string.Join("\n----\n", errors.Distinct().Take(3)));

        /// <summary>The first scene, built behind the launch check, through the logo sequence to the main menu.</summary>
        protected static MainMenuScene ToMainMenu(Action<MainMenuScene> configure = null, int frames = 10) =>
            AwaitMainMenu(MainMenuScene.Build(s => { s.steamManager.DISABLE_STEAMSTUFF = true; configure?.Invoke(s); }), frames);

        /// <summary>Frames run until the scene's logo sequence has finished, and some more.</summary>
        protected static MainMenuScene AwaitMainMenu(MainMenuScene scene, int frames = 10)
        {
            bool finished = false;
            scene.logoSequence.LogoSequenceFinished += () => finished = true;
            Assert.True(EngineLoop.RunUntil(() => finished, 2000));
            EngineLoop.RunFrames(frames);
            return scene;
        }

        /// <summary>Starts the game behind the launch check and waits for the main menu.</summary>
        protected void Launch()
        {
            scene = ToMainMenu(frames: menuFrames);
            NoErrors();
        }

        /// <summary>A launch on the save folder (a new one where null), through the logo sequence to the main menu.</summary>
        protected MainMenuScene Launch(string saveFolder)
        {
            GameRestart.Run(saveFolder);
            Launch();
            return scene;
        }

        /// <summary>Frames run until the loaded map's post-setup is complete or an exception is logged.</summary>
        protected void AwaitPostSetup(int maxFrames = 1000) =>
            Assert.True(EngineLoop.RunUntil(() => errors.Count > 0 || MapLoadingController.active.isPostSetupComplete, maxFrames));

        /// <summary>
        /// The skirmish mode's battle from the start button until its post-setup or the first
        /// exception; setup runs in the main menu before the start. False where it timed out.
        /// </summary>
        static bool ToBattle(int mode, List<string> errors, Action setup, out MainMenuScene scene)
        {
            PlayerPrefs.SetInt(SettingsPrefKeys.Skirmish_LastGameMode, mode);
            scene = ToMainMenu();
            setup?.Invoke();
            scene.startButton.onClick.Invoke();
            return EngineLoop.RunUntil(() => errors.Count > 0 || MapLoadingController.active.isPostSetupComplete, 1000);
        }

        /// <summary>The skirmish mode's battle from the start button to its post-setup, without errors.</summary>
        protected MainMenuScene StartBattle(int mode, Action setup = null)
        {
            Assert.True(ToBattle(mode, errors, setup, out var scene));
            NoErrors();
            return scene;
        }

        /// <summary>The skirmish mode's battle from the start button to its post-setup, and some frames.</summary>
        internal static MainMenuScene StartBattle(int mode, List<string> errors)
        {
            ToBattle(mode, errors, null, out var scene);
            EngineLoop.RunFrames(5);
            return scene;
        }

        protected static Camera MainCam => CameraMarkerManager.GetCamera(eCameraMarkers.Main);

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

        protected static void HoldKeys(bool down, params KeyCode[] keys)
        {
            foreach (var key in keys) Input.SetKey(key, down);
            EngineLoop.RunFrames(3);
        }

        /// <summary>R+E+G+Left Shift held, then let go: the game's debug unlock.</summary>
        protected static void UnlockDebug()
        {
            HoldKeys(true, KeyCode.R, KeyCode.E, KeyCode.G, KeyCode.LeftShift);
            HoldKeys(false, KeyCode.R, KeyCode.E, KeyCode.G, KeyCode.LeftShift);
        }

        protected static void Press(params KeyCode[] keys)
        {
            foreach (var key in keys) { Input.SetKey(key, true); EngineLoop.RunFrame(); }
            foreach (var key in keys.Reverse()) { Input.SetKey(key, false); EngineLoop.RunFrame(); }
            EngineLoop.RunFrames(20);
        }
    }
}
