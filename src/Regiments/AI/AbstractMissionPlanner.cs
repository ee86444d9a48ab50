/*
 * Base for planner assets that a commander attaches to itself and then drives through start, plan
 * and finish callbacks. It also asks them for a preferred spawn zone.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.AI {
	public abstract class AbstractMissionPlanner : ScriptableObject {
		protected SkitterAI skitter;

		/// <summary>
		/// This is filtered again on each enumeration, so it always reflects current missions. It
		/// reads skitter, so AttachTo must run before any planner code uses it.
		/// </summary>
		protected IEnumerable<SwarmAI> freeSwarms => skitter.swarmLister.swarms.Where(s => !s.hasMission);
		
		public virtual void AttachTo(SkitterAI skitter) {
			this.skitter = skitter;
		}

		public abstract void OnStart();

		public abstract void OnPlanMissions();
		
		public abstract void OnFinish();
		
		public abstract bool TrySuggestSpawnZone(IEnumerable<SpawnZone> spawnZones, out SpawnZone bestSpawnZone);
	}
}
