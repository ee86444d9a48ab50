/*
 * Checks that audio settings are saved to a save folder and read back on a later launch, with
 * values clamped on load.
 */
using System;
using meldefen.Player;
using UnityEngine;
using Xunit;

namespace meldefen.Tests
{
    public class SettingsTests : IDisposable
    {
        /// <summary>
        /// Each test gets a new instance, so resetting the loop here isolates one test from the
        /// next.
        /// </summary>
        public void Dispose() => EngineLoop.Reset();

        /// <summary>
        /// Skips the Steam launch check and runs one frame, so that SettingsManager.active is set
        /// before it is returned.
        /// </summary>
        static SettingsManager Launch(string saveFolder)
        {
            GameRestart.Run(saveFolder);
            MainMenuScene.Build(s => s.steamManager.DISABLE_STEAMSTUFF = true);
            EngineLoop.RunFrame();
            return SettingsManager.active;
        }

        [Fact]
        public void AppliedSettingsAreReadBackOnTheNextLaunchWithinTheirRange()
        {
            string saveFolder = GameRestart.Run();
            var settings = Launch(saveFolder).audioSettings;
            settings.MasterVolume = 1.5f;
            settings.MusicVolume = 5f;
            SettingsManager.active.ApplyAudioSettings(settings);

            var reread = Launch(saveFolder).audioSettings;

            Assert.Equal(1.5f, reread.MasterVolume);
            // 5 comes back as 2, so the music volume is clamped. VoiceVolume was never set and
            // reads its default of 1.
            Assert.Equal(2f, reread.MusicVolume);
            Assert.Equal(1f, reread.VoiceVolume);
        }
    }
}
