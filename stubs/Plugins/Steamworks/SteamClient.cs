// Stand-in for Facepunch.Steamworks' SteamClient. Steam is a sign-in service that isn't here, so
// it is reported as not running: a launch must go through Steam (RestartAppIfNecessary says so) and
// Init fails as it does when Steam isn't running.
using System;

namespace Steamworks
{
    public static partial class SteamClient
    {
        public static bool IsValid => false;

        public static SteamId SteamId => default(SteamId);

        // True: the game has to be relaunched through Steam.
        public static bool RestartAppIfNecessary(uint appid)
        {
            return true;
        }

        public static void Init(uint appid, bool asyncCallbacks = true)
        {
            throw new Exception("Steam is not running: the Steam API could not be initialised.");
        }

        public static void RunCallbacks()
        {
        }

        public static void Shutdown()
        {
        }
    }
}
