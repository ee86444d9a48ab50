// Stand-in for Odin's SerializedScriptableObject: a ScriptableObject whose extra fields Odin would
// serialize; here it is a plain ScriptableObject.
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public partial class SerializedScriptableObject : ScriptableObject
    {
    }
}
