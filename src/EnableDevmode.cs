/*
 * Component holding a single on/off flag, with no behaviour of its own.
 */
using UnityEngine;

namespace meldefen
{
    [ExecuteInEditMode]
    public class EnableDevmode : MonoBehaviour
    {

        public bool enable = true;
    }
}
