// Stand-in for TMPro.TMP_FontAsset: a named font asset that renders nothing.
using UnityEngine;

namespace TMPro
{
    public partial class TMP_FontAsset : ScriptableObject
    {
    }
}
