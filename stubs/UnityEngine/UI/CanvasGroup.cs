// Stand-in for UnityEngine.CanvasGroup: keeps alpha, interactable and blocksRaycasts, which the
// UI stand-in honours for its own children.
namespace UnityEngine
{
    public partial class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}
