using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Mapping;
using meldefen.Player;
using meldefen.Regiments;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.Settings;
using UnityEngine;
using Xunit;

namespace meldefen.Tests
{
    public class SkirmishTests : IDisposable
    {
        readonly List<string> errors = new List<string>();

        public SkirmishTests()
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

        void NoErrors() => Assert.True(errors.Count == 0, string.Join("\n----\n", errors.Take(3)));

        /// <summary>
        /// The skirmish path for each mode (Attack, MeetingEngagement, MobileDefense, StaticDefense),
        /// chosen as the saved last mode: the menu wakes, the start button loads the placeholder
        /// map (its markup and its generated ground, on which a ground cast finds height 0) and
        /// the mode's factory makes the mode. For now the path stops in the mode's spawning.
        /// </summary>
        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        public void TheStartButtonLoadsTheMapAndTheFactoryMakesTheMode(int mode)
        {
            PlayerPrefs.SetInt(SettingsPrefKeys.Skirmish_LastGameMode, mode);
            var scene = MainMenuScene.Build(s => s.steamManager.DISABLE_STEAMSTUFF = true);
            bool finished = false;
            scene.logoSequence.LogoSequenceFinished += () => finished = true;
            Assert.True(EngineLoop.RunUntil(() => finished, 2000));
            EngineLoop.RunFrames(10);
            NoErrors();
            Assert.True(scene.startButton.interactable);

            scene.startButton.onClick.Invoke();
            Assert.True(EngineLoop.RunUntil(() => errors.Count > 0 || MapLoadingController.active.isPostSetupComplete, 1000));

            Assert.Same(scene.map, MapLoadingController.active.activeScene);
            Assert.True(LOSMap.active.isPrepared);
            MapHeightQueries.GetAlignedPosition(new Vector3(100, 50, -200), out var hit);
            Assert.Equal(new Vector3(100, 0, -200), hit.point);
            Assert.Same(scene.modes[mode], GameController.active.gmParams);
            Assert.NotNull(GameController.active.transform.Find(scene.modes[mode].name));
        }
    }
}
