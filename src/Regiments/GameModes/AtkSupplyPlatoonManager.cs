/*
 * Supplies the attack mode's values to the shared supply platoon logic: which platoon parameters
 * to spawn, how long to wait before a respawn and where to place it. Setup must run first, because
 * the overrides read the stored nexus.
 */
using meldefen.Mapping.GPPoints;
using meldefen.Regiments.Platoons;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
	public class AtkSupplyPlatoonManager : SupplyPlatoonManagerBase {

        #region Prop & Fields
        AtkInitNexus nexus;

		protected override PlatoonParameters supplyPltParams {
			get {
				return GameQueries.activePlayer.forceSetup.defaultSupplyPlatoon;
			}
		}
		#endregion


		public void Setup(AtkInitNexus nexus) {
			this.nexus = nexus;

			supplyPlts = new List<PlatoonCore>();
		}


		protected override float GetDelay(ePltEOLState eolState) {
			// A destroyed platoon waits the full delay, and any other end-of-life state waits two
			// thirds of it. For example, a 30 s delay becomes 19.8 s.
			return nexus.parameters.supplyPltRespawnDelay * (eolState == ePltEOLState.Destroyed ? 1f : 0.66f);
		}

		protected override void GetPositionalData(out Vector3 pos, out Quaternion rot) {
			// Every respawn uses the first attacker spawn and an identity rotation.
			pos = nexus.zoneManager.atkSpawns[0].GetNextSpawnPosition();
			rot = Quaternion.identity;
		}
	}
}
