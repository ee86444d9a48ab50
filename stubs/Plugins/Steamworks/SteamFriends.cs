// Stand-in for Facepunch.Steamworks' SteamFriends: with Steam not running there is no overlay, so
// its event never fires.
using System;

namespace Steamworks
{
    public static partial class SteamFriends
    {
        public static event Action<bool> OnGameOverlayActivated;
    }
}
