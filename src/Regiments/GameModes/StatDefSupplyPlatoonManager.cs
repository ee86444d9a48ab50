/*
 * Configures supply platoon respawning for this mode. Platoons use the active player's default
 * supply platoon parameters and appear at the next spawn position of the first defender spawn
 * zone, with identity rotation. A destroyed platoon waits the full respawn delay, while any other
 * end-of-life state waits 66 percent of it, e.g. 79.2 seconds with the default of 120.
 */
using System.Collections.Generic;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class StatDefSupplyPlatoonManager : SupplyPlatoonManagerBase
    {
        private StatDefInitNexus nexus;
        protected override PlatoonParameters supplyPltParams => GameQueries.activePlayer.forceSetup.defaultSupplyPlatoon;

        public void Setup(StatDefInitNexus nexus)
        {
            this.nexus = nexus;
            // Setup starts each game with an empty platoon list.
            supplyPlts = new List<PlatoonCore>();
        }

        protected override float GetDelay(ePltEOLState eolState)
        {
            return nexus.parameters.supplyPltRespawnDelay * (eolState == ePltEOLState.Destroyed ? 1f : 0.66f);
        }

        protected override void GetPositionalData(out Vector3 pos, out Quaternion rot)
        {
            pos = nexus.zoneManager.defSpawns[0].GetNextSpawnPosition();
            rot = Quaternion.identity;
        }
    }
}
