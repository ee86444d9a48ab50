using System;
using System.IO;
using UnityEngine;

namespace meldefen.Player
{
    /// <summary>
    /// Does Unity's part: builds the first scene, then runs frames until the game quits.
    /// </summary>
    public static class Program
    {
        const int MaxFrames = 100000;

        public static int Main(string[] args)
        {
            Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "meldefen-player");

            MainMenuScene.Build();
            bool quit = EngineLoop.RunUntil(() => EngineLoop.QuitRequested, MaxFrames);
            EngineLoop.RunFrame();
            Console.WriteLine(quit ? "The game quit." : "The game was still running after " + MaxFrames + " frames.");
            return quit ? 0 : 1;
        }
    }
}
