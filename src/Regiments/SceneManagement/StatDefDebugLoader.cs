using meldefen.Regiments.GameModes;
using UnityEngine;

namespace meldefen.Regiments.SceneManagement
{
    /// <summary>
    /// Debug loader that passes its Inspector-set map, StatDef parameters and setup straight to
    /// MapLoadingController.
    /// </summary>
    public class StatDefDebugLoader : DebugMapLoaderBase
    {
        public MapDescriptor mapDescriptor;
        public StatDefParameters gmParameters;
        public StatDefGameModeSetup gmSetup;

        public override void Load()
        {
            MapLoadingController.active.LoadMap(mapDescriptor, gmParameters, gmSetup);
        }
    }
}
