/*
 * Marker that works in edit and play mode: the static active field points at the most recently
 * enabled instance and is cleared on disable.
 */
using UnityEngine;

namespace meldefen.Regiments.SceneManagement
{
    [ExecuteInEditMode]
    public class GenResultSceneMarker : MonoBehaviour
    {
        public static GenResultSceneMarker active;

        private void OnEnable()
        {
            active = this;
        }

        private void OnDisable()
        {
            active = null;
        }
    }
}
