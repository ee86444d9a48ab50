/*
 * Debug loader that passes its Inspector-set map, dev-mode parameters and setup straight to
 * MapLoadingController.
 */
using meldefen.Regiments.GameModes;
using UnityEngine;

namespace meldefen.Regiments.SceneManagement
{
    public class DevModeDebugLoader : DebugMapLoaderBase
    {        
        public MapDescriptor mapDescriptor;
        public DevGameModeParameters gmParameters;
        public DevGameModeSetup gmSetup;

        public override void Load()
        {
            MapLoadingController.active.LoadMap(mapDescriptor, gmParameters, gmSetup);
        }
    }
}
