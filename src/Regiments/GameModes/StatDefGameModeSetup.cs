/*
 * Serializable setup for a static-defense match. It fixes Red as attacker and Blue as defender,
 * always turns on a deployment phase with auto-entrenching, and holds the preset forces for the
 * static defense and the attack, the difficulty and the time limit. The player's build list is
 * looked up from the commander setups once and then cached.
 */
using System;
using System.Collections.Generic;
using meldefen.Regiments.Commanders;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    [Serializable]
    public class StatDefGameModeSetup : SkirmishGameModeSetup
    {
        public override bool hasDeploymentPhase => true;
        public override bool autoEntrenchOnDeployment => true;
        public PresetForceSetup staticDefForce;
        public PresetForceSetup atkForce;
        public eSides attacker => eSides.Red;
        public eSides defender => eSides.Blue;

        public eModeDifficulty difficulty;

        private BuildListParameters _buildList;
        public override BuildListParameters playerBuildList
        {
            get
            {
                // On first read, the list is taken from the first commander setup whose parameters
                // are PlayerSetupParameters; later reads reuse the cached value.
                return _buildList == null
                    ? _buildList = (cmdrSetups.Find(cs => cs.cmdrSetup is PlayerSetupParameters)
                        .forceSetup.buildList)
                    : _buildList;
            }
        }

        public StatDefGameModeSetup(PresetForceSetup staticDefForce, PresetForceSetup atkForce,
            List<CombinedCmdrSetup> cmdrSetups, int timeLimit, eModeDifficulty difficulty) : base(cmdrSetups)
        {
            timeLimitInMinutes = timeLimit;
            this.staticDefForce = staticDefForce;
            this.atkForce = atkForce;
            this.difficulty = difficulty;
        }
    }
}
