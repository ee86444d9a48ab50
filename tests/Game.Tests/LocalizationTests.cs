/*
 * Builds the main menu scene against a temporary copy of the StreamingAssets files with test rows
 * appended, then checks that LocalizationManager replaces keys inside text, marks a missing key,
 * switches language and handles one key that begins another.
 */
using System;
using System.IO;
using meldefen.Localization;
using meldefen.Player;
using UnityEngine;
using Xunit;

namespace meldefen.Tests
{
    public class LocalizationTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder under the temp path, so appended rows never reach
        /// the shipped files or another test.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "meldefen-loc-" + Guid.NewGuid().ToString("N"));

        public LocalizationTests()
        {
            GameRestart.Run();
            Directory.CreateDirectory(folder);
            // The shipped files are copied first, so the menu finds every file it needs and the
            // test rows only add to a copy.
            foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "StreamingAssets")))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            // A row is a key followed by one column per language, English first and Russian
            // second, as the assertions below read them.
            File.AppendAllText(Path.Combine(folder, "LocAsset_Core.csv"),
                "LS_Test_Hello,Hello,Privet,Bonjour,Hallo,Ciao,Hola,Czesc,Nihao,Ola,Oi,Ahoj\n");
            // Application's paths are pointed at the copy, and persistent data goes into a
            // subfolder of it, so Dispose removes everything.
            Application.streamingAssetsPath = folder;
            Application.persistentDataPath = Path.Combine(folder, "persistent");
        }

        public void Dispose()
        {
            // The engine loop is reset before the folder is deleted, so nothing built from these
            // files is still running when they go.
            EngineLoop.Reset();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void StringsComeFromTheStreamingAssetsFilesInTheChosenLanguage()
        {
            MainMenuScene.Build(s => s.steamManager.DISABLE_STEAMSTUFF = true);

            // A key inside a sentence is replaced in place, and a key with no row comes back as
            // "err_" plus what follows "LS_", so LS_Test_Missing gives err_Test_Missing.
            Assert.Equal("Say Hello now", LocalizationManager.GetString("Say LS_Test_Hello now"));
            Assert.Equal("err_Test_Missing", LocalizationManager.GetString("LS_Test_Missing"));

            LocalizationManager.active.TrySetLanguage(eLanguages.Russian);
            Assert.Equal("Privet", LocalizationManager.GetString("LS_Test_Hello"));
        }

        [Fact]
        public void AStringWithATokenThatBeginsAnotherTranslatesBoth()
        {
            // LS_Test_Hello is a prefix of LS_Test_HelloAll; the result shows that the longer key
            // is translated whole and not cut short by the shorter key's match.
            File.AppendAllText(Path.Combine(folder, "LocAsset_Core.csv"), "LS_Test_HelloAll,Hello all,,,,,,,,,,\n");
            MainMenuScene.Build(s => s.steamManager.DISABLE_STEAMSTUFF = true);

            Assert.Equal("Hello, Hello all", LocalizationManager.GetString("LS_Test_Hello, LS_Test_HelloAll"));
        }
    }
}
