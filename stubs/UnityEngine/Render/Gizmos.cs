// Stand-in for UnityEngine.Gizmos and DynamicGI: editor gizmos and global illumination updates
// draw nothing; the gizmo colour is kept.
namespace UnityEngine
{
    public static partial class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
    }

    public static partial class DynamicGI
    {
        public static void UpdateEnvironment() { }
    }
}
