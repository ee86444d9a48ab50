// Stand-in for Unity.Profiling.ProfilerMarker (named markers that measure nothing) and the
// Unity.Profiling.LowLevel namespace.
using System;

namespace Unity.Profiling
{
    public partial struct ProfilerMarker
    {
        public ProfilerMarker(string name) { }

        public void Begin() { }
        public void End() { }
        public AutoScope Auto() => default;

        public struct AutoScope : IDisposable
        {
            public void Dispose() { }
        }
    }
}

namespace Unity.Profiling.LowLevel
{
    [Flags]
    public enum MarkerFlags : ushort { Default = 0, Script = 2 }
}
