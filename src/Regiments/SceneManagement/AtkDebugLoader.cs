/*
 * Debug loader that hands its Inspector-set map, Atk parameters and setup straight to
 * MapLoadingController.
 */
using meldefen.Regiments.GameModes;
using UnityEngine;

namespace meldefen.Regiments.SceneManagement
{
    public class AtkDebugLoader : DebugMapLoaderBase
    {
        public MapDescriptor mapDescriptor;
        public AtkParameters gmParameters;
        public AtkGameModeSetup gmSetup;

        public override void Load()
        {
            MapLoadingController.active.LoadMap(mapDescriptor, gmParameters, gmSetup);
        }

        
    }
}
