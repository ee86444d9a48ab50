using System;
using System.IO;
using System.Linq;
using System.Reflection;
using meldefen.Regiments.SceneManagement;
using UnityEngine;

namespace meldefen.Tests
{
    /// <summary>
    /// A test starts the game as a new launch would: the world is emptied, and the statics that a
    /// new process would start without (cached singletons, the scene events, schedule counters) are
    /// cleared.
    /// </summary>
    public static class GameRestart
    {
        /// <summary>
        /// Starts over with a new save folder, or with the given one (a relaunch on the same machine).
        /// </summary>
        public static string Run(string saveFolder = null)
        {
            EngineLoop.Reset();
            foreach (var type in typeof(MapLoadingController).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (typeof(ISingleton).IsAssignableFrom(field.FieldType) || field.GetValue(null) is ISingleton)
                        (field.GetValue(null) as ISingleton)?.Clear();
                    // A static event of a type that sets no statics of its own starts a launch empty.
                    else if (typeof(Delegate).IsAssignableFrom(field.FieldType) && type.TypeInitializer == null && !field.IsInitOnly)
                        field.SetValue(null, null);
                    // A schedule counter (the update slot that the next platoon, unit or zone takes) starts a launch at 0.
                    else if (field.Name.StartsWith("scheduleCount"))
                        field.SetValue(null, 0);
            foreach (var field in typeof(MapLoadingController).GetFields(BindingFlags.Static | BindingFlags.Public)
                         .Where(f => f.FieldType.Name.StartsWith("EventList")))
                // A new launch starts with empty scene events: handlers left by the last launch are gone.
                field.SetValue(null, Activator.CreateInstance(field.FieldType));

            // A test's launch throws the same dice on every run, so where defenders stand is the same.
            UnityEngine.Random.InitState(0);
            var folder = saveFolder ?? Path.Combine(Path.GetTempPath(), "meldefen-tests-" + Guid.NewGuid().ToString("N"));
            Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
            Application.persistentDataPath = folder;
            return folder;
        }
    }
}
