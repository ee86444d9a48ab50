/*
 * Gives missions to free support swarms by pairing each one with a randomly chosen nearby combat
 * swarm that still has room for followers of its type. AAA and HQ swarms follow within 1500 units,
 * and helicopters within 2500 with their own mission type. Artillery also looks within 2500, and
 * when no combat swarm qualifies it falls back to a general support mission. Other support types
 * are left without a mission in that case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.AI.Swarm;
using UnityEngine;

namespace meldefen.Regiments.AI {
	public abstract class CommonMissionPlanner : AbstractMissionPlanner {
		protected virtual void EmitAAASupportMissions() 
		{
			EmitSupportMissions(
				supportType: eSwarmType.AAA,
				missionMaker: (s) => new FollowSwarmMission(s),
				followSwarmLimit: 3,
				followMaxDist: 1500f);
		}
		
		protected virtual void EmitHQSupportMissions() 
		{
			EmitSupportMissions(
				supportType: eSwarmType.HQ,
				missionMaker: (s) => new FollowSwarmMission(s),
				followSwarmLimit: 3,
				followMaxDist: 1500f);
		}
		
		protected virtual void EmitHeloSupportMissions() 
		{
			EmitSupportMissions(
				supportType: eSwarmType.Helo,
				missionMaker: (s) => new HeloSupportMission(s),
				followSwarmLimit: 3,
				followMaxDist: 2500f);
		}
		
		protected virtual void EmitSupportMissions(eSwarmType supportType, Func<SwarmAI, IAIMission> missionMaker, int followSwarmLimit, float followMaxDist = 2500f) {
			var supportSwarms = freeSwarms.Where(s => s.swarmType == supportType);

			foreach (var supportSwarm in supportSwarms) {
				
				// The Where query is deferred, so IsNullOrEmpty and GetRandom each run the
				// validity check again over all swarms.
				IEnumerable<SwarmAI> followableCombatSwarms = skitter.swarmLister.swarms.Where(s => CombatSwarmValidityCheck(s, supportSwarm, followSwarmLimit, followMaxDist));

				if (!followableCombatSwarms.IsNullOrEmpty()) {
					var followingSwarm = followableCombatSwarms.GetRandom();
					IAIMission missionMade = missionMaker(followingSwarm);
					supportSwarm.SetMission(missionMade);
				}
			}
		}

		/// <summary>
		/// Limits here are fixed: at most 3 artillery followers per combat swarm, within 2500
		/// units.
		/// </summary>
		protected virtual void EmitArtySupportMissions()
		{
			var supportSwarms = freeSwarms.Where(s => s.swarmType == eSwarmType.Artillery);
			
			foreach (var supportSwarm in supportSwarms) {
				IEnumerable<SwarmAI> followableCombatSwarms = skitter.swarmLister.swarms.Where(s => CombatSwarmValidityCheck(s, supportSwarm, 3, 2500f));
				
				if (!followableCombatSwarms.IsNullOrEmpty()) {
					SwarmAI combatSwarm = followableCombatSwarms.GetRandom();
					var mission = new ArtySupportMission(combatSwarm);
					supportSwarm.SetMission(mission);
				} else {
					var mission = new ArtyGeneralSupportMission();
					supportSwarm.SetMission(mission);
				}
			}
		}

		/// <summary>
		/// A combat swarm qualifies only if it is closer than followMaxDist and has fewer followers
		/// of the support swarm's type than the limit. For example, with a limit of 3, a combat
		/// swarm that already has 3 AAA followers rejects AAA swarms but still accepts helicopters.
		/// A distance of exactly 1500 fails a 1500 limit.
		/// </summary>
		private bool CombatSwarmValidityCheck(SwarmAI combatSwarm, SwarmAI supportSwarm, int followSwarmLimit, float followMaxDist) {
			// Combat only swarms have right to get support missions
			if (combatSwarm.swarmType != eSwarmType.Combat) return false;
					
			// Only in a certain radius
			if (combatSwarm.centerOfMass.DistTo(supportSwarm.centerOfMass) >= followMaxDist) return false;

			// Check follow limit
			if (combatSwarm.followSwarms.Count(fs => fs.swarmType == supportSwarm.swarmType) >= followSwarmLimit) return false;
			
			return true;
		}
	}
}
