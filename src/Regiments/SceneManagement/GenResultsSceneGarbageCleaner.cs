/*
 * Clears a scene: Clean destroys each root object of this component's scene that lacks
 * NotSceneGarbage, and active tracks the last enabled cleaner.
 */
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.SceneManagement
{
    [ExecuteInEditMode]
    // Deletes the scene's root objects that are not marked as NotSceneGarbage
    public class GenResultsSceneGarbageCleaner : MonoBehaviour
    {
        public static GenResultsSceneGarbageCleaner active;

        private void OnEnable()
        {
            active = this;
        }

        private void OnDisable()
        {
            active = null;
        }

        public void Clean()
        {
            var rootObjs = gameObject.scene.GetRootGameObjects().ToList();
            rootObjs.RemoveAll(ro => ro.GetComponent<NotSceneGarbage>() != null);

            // DestroyImmediate is used because the component also runs in edit mode, where Destroy
            // is not allowed.
            for (var i = 0; i < rootObjs.Count; i++)
                DestroyImmediate(rootObjs[i]);
        }
    }
}
