/*
 * Holds inspector references for map making: the map descriptor, two debug loaders, a template
 * object and a default seed.
 */
using meldefen.Regiments.Cameras.Cinematics;
using UnityEngine;

namespace meldefen.Regiments.SceneManagement
{
    [ExecuteInEditMode]
    public class MapMakingMenu : MonoBehaviour
    {
        public MapDescriptor mapDescriptor;
        public DevModeDebugLoader loader;
        public CineDebugLoader cineloader;
        public GameObject templatePAs;
        public int seed = 3067776;
    }
}
