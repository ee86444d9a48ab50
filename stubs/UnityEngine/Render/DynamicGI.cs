// Stand-in for UnityEngine.DynamicGI: global illumination updates do nothing, since nothing is lit.
namespace UnityEngine
{
    public static partial class DynamicGI
    {
        public static void UpdateEnvironment() { }
    }
}
