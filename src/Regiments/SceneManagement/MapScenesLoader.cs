/*
 * Singleton component exposing a list of generated-result scene prefabs through the static active
 * accessor; it holds data only.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.SceneManagement
{
    public class MapScenesLoader : MonoBehaviour
    {
        private static SingletonAccessor<MapScenesLoader> ia = new SingletonAccessor<MapScenesLoader>(false);

        public static MapScenesLoader active => ia.instance;

        public List<GameObject> genResultScenePrefabs;
    }
}
