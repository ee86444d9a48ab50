/*
 * Drives the main-menu start-up through EngineLoop and checks both outcomes of the Steam launch
 * check: quitting, or passing through the logo sequence to the main menu.
 */
using System;
using meldefen.Player;
using meldefen.Regiments.Steam;
using UnityEngine;
using Xunit;

namespace meldefen.Tests
{
    public class StartTests : IDisposable
    {
        /// <summary>
        /// Runs for every test, because xUnit makes a new instance for each one.
        /// </summary>
        public StartTests() => GameRestart.Run();

        public void Dispose() => EngineLoop.Reset();

        [Fact]
        public void OutsideSteamTheGameQuitsAtTheLaunchCheck()
        {
            var scene = MainMenuScene.Build();

            // Without DISABLE_STEAMSTUFF, a quit must be requested within a limit of 10, and Steam
            // stays uninitialised.
            Assert.True(EngineLoop.RunUntil(() => EngineLoop.QuitRequested, 10));
            Assert.False(scene.steamManager.isInitialized);
        }

        [Fact]
        public void BehindTheCheckTheLogoSequenceReachesTheMainMenu()
        {
            var scene = MainMenuScene.Build(s => s.steamManager.DISABLE_STEAMSTUFF = true);
            bool finished = false;
            scene.logoSequence.LogoSequenceFinished += () => finished = true;

            Assert.True(EngineLoop.RunUntil(() => finished, 2000));
            // The extra 100 frames let the main menu fade finish before its alpha is checked.
            EngineLoop.RunFrames(100);

            Assert.False(EngineLoop.QuitRequested);
            Assert.True(SettingsManager.active.isInit);
            Assert.Equal(1f, scene.menuGroups[eCanvasMarkers.MainMenu].GetComponent<CanvasGroup>().alpha);
        }
    }
}
