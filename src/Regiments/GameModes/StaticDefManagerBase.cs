/*
 * Base for static-defence managers that turn grouped platoon construction data into AI swarms.
 * MakeSwarms spawns one roach per entry of each group through the spawner, then forms a combat
 * swarm from that group's roaches. It gives each swarm a mission and returns the swarms in group
 * order.
 */
using System.Collections.Generic;
using meldefen.Regiments.AI;
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
    public abstract class StaticDefManagerBase<T> : MonoBehaviour where T : GameplayZoneBase {
        protected VeterancyAssigner vetAssigner;

        protected virtual List<SwarmAI> MakeSwarms(SkitterAI skitter, Spawner spawner, List<PCDGroup<T>> pcdGroups) {
            List<SwarmAI> swarms = new List<SwarmAI>();
            for (int i = 0; i < pcdGroups.Count; i++) {
                var pcds = pcdGroups[i].pcds;
                List<RoachAI> roaches = new List<RoachAI>();
                for (int j = 0; j < pcds.Count; j++) {
                    RoachAI roach = spawner.SpawnRoach(skitter, pcds[j]);
                    roaches.Add(roach);
                }
                var nSwarm = skitter.swarmLister.FormSwarm(eSwarmType.Combat, roaches);
                AssignMission(nSwarm);
                swarms.Add(nSwarm);
            }
            return swarms;
        }

        /// <summary>
        /// Subclasses can override this to give a different mission; the default is a
        /// StaticDefMission built with true.
        /// </summary>
        protected virtual void AssignMission(SwarmAI swarm) {
            var miss = new StaticDefMission(true);
            swarm.SetMission(miss);
        }
    }
}
