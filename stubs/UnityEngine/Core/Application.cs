// Stand-in for UnityEngine.Application: paths the run can set, a version string, Quit() that ends
// the host loop, OpenURL that records the address (nothing is opened), and the log callbacks.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, LinuxPlayer = 13, LinuxEditor = 16 }

    public partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static bool s_quitRequested;
        static string s_persistentDataPath, s_streamingAssetsPath, s_dataPath;

        public static event LogCallback logMessageReceived;
        public static event Action quitting;

        /// <summary>Settable by the run; defaults to a folder under the system's temporary folder.</summary>
        public static string persistentDataPath
        {
            get => s_persistentDataPath ??= Folder("persistent");
            set { s_persistentDataPath = value; PlayerPrefs.Reload(); }
        }
        public static string streamingAssetsPath { get => s_streamingAssetsPath ??= Folder("StreamingAssets"); set => s_streamingAssetsPath = value; }
        public static string dataPath { get => s_dataPath ??= Folder("Data"); set => s_dataPath = value; }

        static string Folder(string name)
        {
            var p = Path.Combine(Path.GetTempPath(), "UnityStandIn", name);
            Directory.CreateDirectory(p);
            return p;
        }

        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static string version { get; set; } = "1.0";
        public static string companyName { get; set; } = "Company";
        public static int targetFrameRate { get; set; } = -1;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        /// <summary>Asks to end: the host loop stops and OnApplicationQuit is sent at the end of the frame.</summary>
        public static void Quit() => s_quitRequested = true;

        /// <summary>The last address that OpenURL was given.</summary>
        public static string openedURL { get; internal set; }

        public static void OpenURL(string url) { openedURL = url; Debug.Log("OpenURL " + url); }

        internal static void RaiseQuitting() => quitting?.Invoke();

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }
}
