/*
 * Holds a list of animation objects and a clip-count limit, defaulting to 24, as serialized
 * inspector settings.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Dismounts
{
    public class BoidAnimImportLengthCull : MonoBehaviour
    {
        [SerializeField]
        public List<GameObject> anims;

        [Space(5f)]

        [SerializeField]
        public int cullClipLimit = 24;
    }
}
