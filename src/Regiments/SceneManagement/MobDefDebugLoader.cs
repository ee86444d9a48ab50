/*
 * Debug loader that passes its Inspector-set map, MobDef parameters and setup straight to
 * MapLoadingController.
 */
using meldefen.Regiments.GameModes;
using UnityEngine;

namespace meldefen.Regiments.SceneManagement
{
    public class MobDefDebugLoader : DebugMapLoaderBase
    {
        public MapDescriptor mapDescriptor;
        public MobDefParameters gmParameters;
        public MobDefGameModeSetup gmSetup;


        public override void Load()
        {
            MapLoadingController.active.LoadMap(mapDescriptor, gmParameters, gmSetup);
        }
    }
}
