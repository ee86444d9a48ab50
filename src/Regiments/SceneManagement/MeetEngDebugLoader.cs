/*
 * Debug loader that passes its Inspector-set map, MeetEng parameters and setup straight to
 * MapLoadingController.
 */
using meldefen.Regiments.GameModes;
using Unity;

namespace meldefen.Regiments.SceneManagement
{
    public class MeetEngDebugLoader : DebugMapLoaderBase
    {
        public MapDescriptor mapDescriptor;
        public MeetEngParameters gmParameters;
        public MeetEngGameModeSetup gmSetup;

        public override void Load()
        {
            MapLoadingController.active.LoadMap(mapDescriptor, gmParameters, gmSetup);
        }
    }
}
