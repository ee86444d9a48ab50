/*
 * Configures the base supply-platoon respawn logic for mobile defense. Supply platoons come from
 * the active player's force setup and respawn at the first defender spawn with identity rotation.
 */
using UnityEngine;

using meldefen;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.GameModes
{
    public class MobDefSupplyPlatoonManager : SupplyPlatoonManagerBase
    {
        private MobDefInitNexus nexus;

        protected override PlatoonParameters supplyPltParams
        {
            get
            {
                return GameQueries.activePlayer.forceSetup.defaultSupplyPlatoon;
            }
        }

        public void Setup(MobDefInitNexus nexus)
        {
            this.nexus = nexus;

            supplyPlts = new System.Collections.Generic.List<PlatoonCore>();
        }

        protected override float GetDelay(ePltEOLState eolState)
        {
            // A destroyed platoon waits the full delay and any other end-of-life state waits two
            // thirds of it; with the default of 120, that is 120 or 79.2 seconds.
            return nexus.parameters.supplyPltRespawnDelay * (eolState == ePltEOLState.Destroyed ? 1f : .66f);
        }

        protected override void GetPositionalData(out Vector3 pos, out Quaternion rot)
        {
            // Requires at least one defender spawn.
            pos = nexus.zoneManager.defSpawns[0].GetNextSpawnPosition();
            rot = Quaternion.identity;
        }
    }
}
