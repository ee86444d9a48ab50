/*
 * Marks a numbered wire point whose position follows its transform.
 */
using UnityEngine;

namespace meldefen.Mapping
{
    public class PowerlineWirePoint : MonoBehaviour
    {
        [Range(0, 20)]
        public int id;

        public Vector3 position { get { return transform.position; } }
    }
}
