// Stand-in for UnityEngine.HideFlags and Object.hideFlags: kept on the object; nothing is hidden
// or saved, so the flags change nothing.
namespace UnityEngine
{
    [System.Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61,
    }

    public partial class Object
    {
        public HideFlags hideFlags { get; set; }
    }
}
