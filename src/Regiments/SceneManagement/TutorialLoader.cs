using UnityEngine;
using meldefen.Regiments.Menu.GUI.TutorialMenu;

namespace meldefen.Regiments.SceneManagement
{
    /// <summary>
    /// Loads the map, parameters and setup held by the assigned tutorial option.
    /// </summary>
    public class TutorialLoader : DebugMapLoaderBase
    {
        public TutorialOption tutOption;
        public override void Load()
        {
            MapLoadingController.active.LoadMap(tutOption.mapDesc, tutOption.gmParams, tutOption.gmSetup);
        }
    }
}
