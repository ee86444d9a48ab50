// Stand-in for Odin's SerializedMonoBehaviour: a MonoBehaviour whose extra fields Odin would
// serialize; here it is a plain MonoBehaviour.
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public partial class SerializedMonoBehaviour : MonoBehaviour
    {
    }
}
