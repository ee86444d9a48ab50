/*
 * Spawns a set of platoons around a point and groups them into one swarm through the commander's
 * swarm list. Every platoon gets its own random spot within the spawn radius, and all of them
 * share one heading toward the destination. The short overload picks a random destination within
 * 50 units of the origin and also spawns within 50 units.
 */
using System.Collections.Generic;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.MissionScript;
using UnityEngine;

namespace meldefen.Regiments.AI {
	public abstract class AIDebugBase : SingleCmdrScriptEventBase {
		protected virtual SwarmAI FormSwarm(SkitterAI skitter, eSwarmType swarmType, List<PlatoonParameters> platoonParams, Vector3 from) {
			return FormSwarm(skitter, swarmType, platoonParams, from, to: from.RandomizeCircular(50f), spawnRadius: 50f);
		}

		protected virtual SwarmAI FormSwarm(SkitterAI skitter, eSwarmType swarmType, List<PlatoonParameters> platoonParams, Vector3 from, Vector3 to, float spawnRadius) {
			var roachPlatoons = new List<Roach.RoachAI>();
			
			// Translate from and to into a single rotation
			var rot = WPUtils.HorizontalLookAt(to - from);

			for (int i = 0; i < platoonParams.Count; i++) {
				var roach = SpawnRoach(skitter, from.RandomizeCircular(spawnRadius), rot, platoonParams[i]);
				roachPlatoons.Add(roach);
			}
			
			return skitter.swarmLister.FormSwarm(swarmType, roachPlatoons);
		}
	
		protected virtual Roach.RoachAI SpawnRoach(SkitterAI skitter, Vector3 position, Quaternion rot, PlatoonParameters pltParams) {
			// The null check guards only this spawn helper; the platoon factory hands back an
			// object, and its RoachAI component is what FormSwarm collects.
			if (skitter == null) throw new UnityException("Skitter is null");
			var constrData = new PlatoonConstructionData(pltParams, position, rot);
			return skitter.commander.platoonFactory.SpawnPlatoon(constrData).GetComponent<Roach.RoachAI>();
		}
	
	}
}
