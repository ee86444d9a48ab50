using System;
using System.IO;
using System.Linq;
using System.Reflection;
using meldefen.Localization;
using meldefen.Regiments.SceneManagement;
using UnityEngine;

namespace meldefen.Tests
{
    /// <summary>
    /// A test starts the game as a new launch would: the world is emptied, and the statics that a
    /// new process would start without (cached singletons, the scene events) are cleared.
    /// </summary>
    public static class GameRestart
    {
        /// <summary>
        /// Starts over with a new save folder, or with the given one (a relaunch on the same machine).
        /// </summary>
        public static string Run(string saveFolder = null)
        {
            EngineLoop.Resetting -= EndProcess;
            EngineLoop.Resetting += EndProcess;
            EngineLoop.Reset();
            foreach (var type in typeof(MapLoadingController).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (typeof(ISingleton).IsAssignableFrom(field.FieldType) || field.GetValue(null) is ISingleton)
                        (field.GetValue(null) as ISingleton)?.Clear();
            foreach (var field in typeof(MapLoadingController).GetFields(BindingFlags.Static | BindingFlags.Public)
                         .Where(f => f.FieldType.Name.StartsWith("EventList")))
                field.SetValue(null, null);

            var folder = saveFolder ?? Path.Combine(Path.GetTempPath(), "meldefen-tests-" + Guid.NewGuid().ToString("N"));
            Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
            Application.persistentDataPath = folder;
            return folder;
        }

        /// <summary>
        /// A launch ends as its process would: the finalizers of the strings that listened to its
        /// language never run in a later launch (they would look for a LocalizationManager that
        /// is gone).
        /// </summary>
        static void EndProcess()
        {
            var handlers = typeof(LocalizationManager).GetField("LanguageChanged", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (var manager in UnityEngine.Object.FindObjectsOfType<LocalizationManager>(true))
                foreach (var handler in (handlers.GetValue(manager) as Delegate)?.GetInvocationList() ?? new Delegate[0])
                    GC.SuppressFinalize(handler.Target);
        }
    }
}
