// Stand-in for Unity.Burst: compilation hints that do nothing here.
using System;

namespace Unity.Burst
{
    public enum FloatPrecision { Standard = 0, High = 1, Medium = 2, Low = 3 }
    public enum FloatMode { Default = 0, Strict = 1, Deterministic = 2, Fast = 3 }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Assembly)]
    public partial class BurstCompileAttribute : Attribute
    {
        public BurstCompileAttribute() { }
        public BurstCompileAttribute(FloatPrecision floatPrecision, FloatMode floatMode) { FloatPrecision = floatPrecision; FloatMode = floatMode; }
        public FloatPrecision FloatPrecision { get; set; }
        public FloatMode FloatMode { get; set; }
        public bool CompileSynchronously { get; set; }
        public bool Debug { get; set; }
        public bool DisableSafetyChecks { get; set; }
    }

    /// <summary>
    /// Code marked with this still runs here, as Unity runs it whenever it is not compiled by
    /// Burst.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class BurstDiscardAttribute : Attribute { }
}
