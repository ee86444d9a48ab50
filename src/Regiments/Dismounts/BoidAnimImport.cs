/*
 * Holds serialized inspector settings for importing boid animations: a list of source animation
 * objects, a standard avatar, and flags for height from feet, looping, root locking and keeping
 * originals.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Dismounts
{
    public class BoidAnimImport : MonoBehaviour
    {
        [SerializeField]
        public List<GameObject> anims;

        [SerializeField]
        public Avatar stdAvatar;

        [SerializeField]
        public bool heightFromFeet;
        [SerializeField]
        public bool loop = true;
        [SerializeField]
        public bool lockRoot = true;
        [SerializeField]
        public bool keepOriginals = true;
    }
}
