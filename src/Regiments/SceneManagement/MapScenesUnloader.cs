/*
 * Singleton component, also active in edit mode, that holds a public list of Scene values
 * reachable through the static active accessor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace meldefen.Regiments.SceneManagement
{
    [ExecuteInEditMode]
    public class MapScenesUnloader : MonoBehaviour
    {
        private static SingletonAccessor<MapScenesUnloader> ia = new SingletonAccessor<MapScenesUnloader>(false);

        public static MapScenesUnloader active => ia.instance;

        public List<Scene> sceneSet;
    }
}
