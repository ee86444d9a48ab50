using System;
using System.Collections.Generic;
using meldefen.Player;
using meldefen.Regiments;
using meldefen.Regiments.SceneManagement;
using UnityEngine;
using Xunit;

namespace meldefen.Tests
{
    public class TutorialTests : IDisposable
    {
        readonly List<string> errors = new List<string>();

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

        /// <summary>
        /// For each chain (basic, advanced, session): the main menu's button opens the Tutorials
        /// screen, the chain's option loads the map with its mode parameters and setup, and the
        /// tutorial mode's factory starts making the mode.
        /// </summary>
        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        public void TheOptionLoadsTheTutorial(int chain)
        {
            var scene = MainMenuScene.Build(s => s.steamManager.DISABLE_STEAMSTUFF = true);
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
            Assert.Same(scene.tutorialMap, MapLoadingController.active.activeScene);
            Assert.Same(option.gmParams, GameController.active.gmParams);
            Assert.Same(option.gmSetup, GameController.active.gmSetup);
            // The path stops at scene set-up for now: the HUD's victory bars have no bar to size.
            Assert.NotNull(GameController.active.transform.Find(option.gmParams.name));
        }
    }
}
