/*
 * Calls the ClearChildrenImmediate extension on its own transform during Awake.
 */
using UnityEngine;

namespace meldefen {
    public class ClearChildrenOnAwake : MonoBehaviour
    {
        private void Awake()
        {
            transform.ClearChildrenImmediate();
        }
    }
}
