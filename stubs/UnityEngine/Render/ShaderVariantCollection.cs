// Stand-in for UnityEngine.ShaderVariantCollection: warming up compiles nothing, and marks the
// collection warmed up.
namespace UnityEngine
{
    public sealed partial class ShaderVariantCollection : Object
    {
        public bool isWarmedUp { get; private set; }
        public void WarmUp() => isWarmedUp = true;
    }
}
