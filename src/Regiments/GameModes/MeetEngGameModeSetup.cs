/*
 * Per-match settings for the meeting engagement: whether static defenders are spawned, and the
 * multiplier on zone-move timer lengths, where zero turns zone moves off.
 */
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GameModes;
using System.Collections.Generic;

namespace meldefen.Regiments.GameModes
{
    [System.Serializable]
    public class MeetEngGameModeSetup : SkirmishGameModeSetup
    {
        public bool includeStaticDef = true;
        public float zoneSwitchMult = 1f;

        public MeetEngGameModeSetup(List<CombinedCmdrSetup> cmdrSetups, int timeLimit)
            : base(cmdrSetups)
        {
            timeLimitInMinutes = timeLimit;
        }
    }
}
