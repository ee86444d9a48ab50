/*
 * Serializable base setup for skirmish modes: the combined commander setups plus a time limit and
 * a VP limit, with the player's coalition read from the setups.
 */
using meldefen.Regiments.Commanders;
using System.Collections.Generic;

namespace meldefen.Regiments.GameModes
{
    [System.Serializable]    
    public abstract class SkirmishGameModeSetup : GameModeSetup
    {        
        public List<CombinedCmdrSetup> cmdrSetups;

        public override eCoalitions GetPlayerCoalition() {
            // Uses the first entry whose commander setup is PlayerSetupParameters. If there is
            // none, Find returns null and reading forceSetup throws.
            return cmdrSetups.Find(s => s.cmdrSetup is PlayerSetupParameters).forceSetup.coalition;
        }

        public int timeLimitInMinutes = 20;
        /// <summary>
        /// Derived on each read, for example 20 minutes gives 1200 seconds.
        /// </summary>
        public float timeLimitInSeconds { get { return timeLimitInMinutes * 60f; } }
        public int vpLimit = 1000;

        public SkirmishGameModeSetup(List<CombinedCmdrSetup> cmdrSetups)
        {
            this.cmdrSetups = cmdrSetups;
        }
    }
}
