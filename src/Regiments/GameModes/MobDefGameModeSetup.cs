/*
 * Serializable setup for the mode. It stores the static defender and attacker force presets, the
 * difficulty and the time limit, and fixes Red as attacker and Blue as defender. It also turns on
 * a deployment phase with auto-entrenchment and resolves the player's build list lazily.
 */
using System.Collections.Generic;
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    [System.Serializable]
    public class MobDefGameModeSetup : SkirmishGameModeSetup
    {
        public PresetForceSetup staticDefForce;
        public PresetForceSetup atkForce;
        public eModeDifficulty difficulty;

        public eSides attacker => eSides.Red;
        public eSides defender => eSides.Blue;


        private BuildListParameters _buildList;

        public override bool hasDeploymentPhase => true;

        public override bool autoEntrenchOnDeployment => true;

        public override BuildListParameters playerBuildList
        {
            get
            {
                // Caches the build list of the first commander setup whose cmdrSetup is
                // PlayerSetupParameters; the lookup repeats while the cache is still null.
                if (_buildList == null)
                {
                    _buildList = cmdrSetups.Find(cs => cs.cmdrSetup is PlayerSetupParameters).forceSetup.buildList;
                }
                return _buildList;
            }
        }
        public MobDefGameModeSetup(PresetForceSetup staticDefForce, PresetForceSetup atkForce, List<CombinedCmdrSetup> cmdrSetups, int timeLimit, eModeDifficulty difficulty)
            : base(cmdrSetups)
        {
            // The constructor's timeLimit is taken in minutes.
            timeLimitInMinutes = timeLimit;
            this.staticDefForce = staticDefForce;
            this.atkForce = atkForce;
            this.difficulty = difficulty;
        }
    }
}
