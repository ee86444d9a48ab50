/*
 * Recreates the map infrastructure and editing-tool objects under this object. Through
 * WPUtils.ExecuteOnScene it finds any scene object named like each prefab, destroys it
 * immediately, then instantiates a new copy as a child.
 */
using UnityEngine;

using Sirenix.OdinInspector;

namespace meldefen
{
    public class MapInfoTools : MonoBehaviour
    {
        private static SceneSingletonAccessor<MapInfoTools> ia = new SceneSingletonAccessor<MapInfoTools>();
        public static MapInfoTools active => MapInfoTools.ia.instance;

        public GameObject mapEditingToolsPrefab;
        public GameObject mapInfraPrefab;

        public void Instantiate()
        {
            WPUtils.ExecuteOnScene(gameObject, InstantiateInfra);
        }

        void InstantiateInfra()
        {
            // GameObject.Find returns a single object, so if several share the name, one call
            // removes only one of them.
            var infra = GameObject.Find(mapInfraPrefab.name);
            if (infra != null) DestroyImmediate(infra);
            var editor= GameObject.Find(mapEditingToolsPrefab.name);
            if (editor!=null) DestroyImmediate(editor);

            WPUtils.Instantiate(mapInfraPrefab, transform.transform);
            WPUtils.Instantiate(mapEditingToolsPrefab, transform.transform);
        }
    }
}
