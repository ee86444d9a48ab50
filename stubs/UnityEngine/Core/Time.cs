// Stand-in for UnityEngine.Time: simulated clock that EngineLoop advances by a fixed step each frame.
namespace UnityEngine
{
    public partial class Time
    {
        static double s_time, s_unscaledTime, s_fixedTime, s_realtime, s_levelLoadTime;
        static float s_deltaTime, s_unscaledDeltaTime, s_smoothDeltaTime;
        static int s_frameCount;
        static bool s_inFixed;

        public static float time => (float)(s_inFixed ? s_fixedTime : s_time);
        public static double timeAsDouble => s_inFixed ? s_fixedTime : s_time;
        public static float deltaTime => s_inFixed ? fixedDeltaTime : s_deltaTime;
        public static float unscaledTime => (float)s_unscaledTime;
        public static float unscaledDeltaTime => s_unscaledDeltaTime;
        public static float fixedTime => (float)s_fixedTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup => (float)s_realtime;
        public static double realtimeSinceStartupAsDouble => s_realtime;
        public static int frameCount => s_frameCount;
        public static float timeSinceLevelLoad => (float)(s_time - s_levelLoadTime);
        public static float smoothDeltaTime => s_smoothDeltaTime;
        public static int captureFramerate { get; set; }
        public static bool inFixedTimeStep => s_inFixed;

        /// <summary>Float steps add up a little short: a wait of n steps ends on the n-th step.</summary>
        internal const double Tolerance = 1e-5;

        internal static void Reset()
        {
            s_time = s_unscaledTime = s_fixedTime = s_realtime = s_levelLoadTime = 0;
            s_deltaTime = s_unscaledDeltaTime = s_smoothDeltaTime = 0f;
            s_frameCount = 0;
            s_inFixed = false;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            maximumDeltaTime = 0.3333333f;
            captureFramerate = 0;
        }

        internal static void BeginFrame(float step)
        {
            if (captureFramerate > 0) step = 1f / captureFramerate;
            s_frameCount++;
            s_realtime += step;
            s_unscaledDeltaTime = step;
            s_unscaledTime += step;
            s_deltaTime = System.Math.Min(step, maximumDeltaTime) * timeScale;
            s_time += s_deltaTime;
            s_smoothDeltaTime = s_frameCount == 1 ? s_deltaTime : s_smoothDeltaTime + (s_deltaTime - s_smoothDeltaTime) * 0.2f;
        }

        internal static bool BeginFixedStep()
        {
            if (fixedDeltaTime <= 0f || s_fixedTime + fixedDeltaTime > s_time + 1e-6) return false;
            s_fixedTime += fixedDeltaTime;
            s_inFixed = true;
            return true;
        }

        internal static void EndFixedSteps() => s_inFixed = false;

        internal static void LevelLoaded() => s_levelLoadTime = s_time;
    }
}
