// Stand-in for UnityEngine.GUISkin: an asset that the GUI stand-in keeps and draws nothing with.
namespace UnityEngine
{
    public partial class GUISkin : ScriptableObject
    {
    }
}
