using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using meldefen.Player;
using meldefen.Regiments;
using meldefen.Regiments.Cameras.Cinematics;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.Menu.GUI;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.Settings;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace meldefen.Tests
{
    public class DebugToolsTests : IDisposable
    {
        readonly List<string> logs = new List<string>();
        readonly List<string> errors = new List<string>();

        public DebugToolsTests()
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
            logs.Add(condition);
            if (type == LogType.Exception) errors.Add(condition + "\n" + stackTrace);
        }

        static MainMenuScene ToMainMenu(Action<MainMenuScene> configure = null)
        {
            var scene = MainMenuScene.Build(s => { s.steamManager.DISABLE_STEAMSTUFF = true; configure?.Invoke(s); });
            bool finished = false;
            scene.logoSequence.LogoSequenceFinished += () => finished = true;
            Assert.True(EngineLoop.RunUntil(() => finished, 2000));
            EngineLoop.RunFrames(10);
            return scene;
        }

        static void HoldKeys(bool down, params KeyCode[] keys)
        {
            foreach (var key in keys) Input.SetKey(key, down);
            EngineLoop.RunFrames(3);
        }

        /// <summary>
        /// Without the combo, debug stays off and the DEBUG screen holds no loader buttons (R, E and
        /// G without Left Shift don't open it); R+E+G+Left Shift held turn debug on and the screen
        /// gets one button per cinematic loader, while the demo and DLC flags stay at their defaults.
        /// </summary>
        [Fact]
        public void TheUnlockKeysTurnDebugOnAndWithoutThemDebugDoesNothing()
        {
            var scene = ToMainMenu();
            HoldKeys(true, KeyCode.R, KeyCode.E, KeyCode.G);
            HoldKeys(false, KeyCode.R, KeyCode.E, KeyCode.G);
            EngineLoop.RunFrames(150);
            Assert.False(GLOBALOVERRIDES.AreDebugActionsAllowed);
            scene.debugScreenButton.onClick.Invoke();
            EngineLoop.RunFrames(100);
            Assert.Equal(0, scene.cineLoading.layout.childCount);

            HoldKeys(true, KeyCode.R, KeyCode.E, KeyCode.G, KeyCode.LeftShift);
            Assert.True(GLOBALOVERRIDES.AreDebugActionsAllowed);
            Assert.Equal(1f, scene.cineLoading.transform.parent.GetComponent<CanvasGroup>().alpha);
            Assert.Equal(scene.cineLoading.GetComponentsInChildren<CineDebugLoader>().Length,
                scene.cineLoading.layout.GetComponentsInChildren<Button>().Length);
            Assert.False(GLOBALOVERRIDES.IS_DEMO || GLOBALOVERRIDES.HAS_DLC2);
            Assert.Empty(errors);
        }

        /// <summary>
        /// The inspector's button runs each exporter: a row per support task force (main bodies
        /// are left out) and a row per land unit of the player's forces.
        /// </summary>
        [Fact]
        public void TheExportersPrintARowPerTaskForceAndPerUnit()
        {
            var scene = ToMainMenu();
            var tfs = scene.tfExporter.tfs.Where(tf => tf.TFType == eTFType.Support).ToList();
            var units = scene.unitExporter.unitParameters;
            Assert.NotEmpty(tfs);

            PressButton(scene.tfExporter, "PrintTFs");
            var rows = logs.Last().Split('\n', StringSplitOptions.RemoveEmptyEntries).Skip(1).ToList();
            Assert.Equal(tfs.Count, rows.Count);
            Assert.StartsWith(tfs[0].name + ",", rows[0]);
            Assert.Contains("," + tfs[0].pltArticles[0].platoonParameters.name + ",", rows[0]);

            PressButton(scene.unitExporter, "PrintArmor");
            rows = logs.Last().Split('\n', StringSplitOptions.RemoveEmptyEntries).Skip(1).ToList();
            Assert.Equal(units.Count, rows.Count);
            Assert.All(rows, row => Assert.Equal(7, row.Split(',').Length));
            Assert.Empty(errors);
        }

        static void PressButton(MonoBehaviour target, string method)
        {
            var info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            Assert.NotNull(info.GetCustomAttribute<ButtonAttribute>());
            info.Invoke(target, null);
        }

        /// <summary>
        /// After the logo, the debug loading manager loads the map with its loader's mode and setup.
        /// The path stops inside the mode's factory for now (see SkirmishTests).
        /// </summary>
        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        [InlineData(4)]
        public void EachDebugLoaderLoadsItsMapAndMode(int index)
        {
            DebugMapLoaderBase loader = null;
            var scene = ToMainMenu(s =>
            {
                loader = s.debugLoaders[index];
                s.debugLoading.debugLoader = loader;
                s.debugLoading.autoloadMode = DebugLoadingManager.eAutoloadMode.Single;
            });
            Assert.True(EngineLoop.RunUntil(() => errors.Count > 0 || MapLoadingController.active.isPostSetupComplete, 1000));

            Assert.Same(scene.map, MapLoadingController.active.activeScene);
            Assert.Same(Field(loader, "gmParameters"), GameController.active.gmParams);
            Assert.Same(Field(loader, "gmSetup"), GameController.active.gmSetup);
            Assert.NotNull(GameController.active.transform.Find(GameController.active.gmParams.name));
        }

        static object Field(object target, string name) => target.GetType().GetField(name).GetValue(target);

        /// <summary>
        /// A cinematic loader's button on the DEBUG screen loads its map in the developer mode; once
        /// the map is set up its scenario is placed and the cinematic scene reports itself loaded.
        /// The path stops in the scene set-up for now, so the scenario's mover doesn't run yet.
        /// </summary>
        [Fact]
        public void ACineLoaderButtonLoadsItsMap()
        {
            var scene = ToMainMenu();
            HoldKeys(true, KeyCode.R, KeyCode.E, KeyCode.G, KeyCode.LeftShift);
            var loader = scene.cineLoading.GetComponentInChildren<CineDebugLoader>();

            scene.cineLoading.layout.GetComponentInChildren<Button>().onClick.Invoke();
            Assert.True(EngineLoop.RunUntil(() => errors.Count > 0 || MapLoadingController.active.isPostSetupComplete, 1000));

            Assert.Same(loader.mapDescriptor, MapLoadingController.active.activeScene);
            Assert.Same(loader.cinePreset.atmo, MapLoadingController.active.activeAtmo);
            Assert.Same(loader.gmParameters, GameController.active.gmParams);

            bool cineLoaded = false;
            scene.cineLoading.CineSceneLoaded += () => cineLoaded = true;
            // The map starts paused: the pause key resumes it.
            Input.SetKey(SettingsManager.active.controlsSettings.Hotkey_Pause, true);
            EngineLoop.RunFrame();
            Input.SetKey(SettingsManager.active.controlsSettings.Hotkey_Pause, false);
            Assert.True(EngineLoop.RunUntil(() => cineLoaded, 200), string.Join("\n", errors));
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<CineByPathMover>());
        }
    }
}
