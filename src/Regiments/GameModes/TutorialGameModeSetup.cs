/*
 * Skirmish setup for the tutorial, where a flag decides whether there is a deployment phase and
 * the player's build list is found on first use.
 */
using System;
using System.Collections.Generic;
using meldefen.Regiments.AI;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
    [Serializable]
    public class TutorialGameModeSetup : SkirmishGameModeSetup {
        public bool allowDeployment;
        private BuildListParameters _buildList;

        public override BuildListParameters playerBuildList {
            get {
                // Uses the first commander setup whose cmdrSetup is PlayerSetupParameters, and
                // caches its build list once that list is non-null.
                if (_buildList == null) {
                    _buildList = cmdrSetups.Find(cs => cs.cmdrSetup is PlayerSetupParameters).forceSetup.buildList;
                }

                return _buildList;
            }
        }

        public override bool hasDeploymentPhase => allowDeployment;

        public TutorialGameModeSetup(List<CombinedCmdrSetup> cmdrSetups) : base(cmdrSetups) {
        }
    }
}
