/*
 * Variant of the swarm debug spawner that gives the swarm a static defence mission honouring
 * allowRetreat instead of a move order. When entrench is set, every roach spawned through
 * SpawnRoach has its platoon trench raised to the prepared level right after the base spawn
 * returns it.
 */
using meldefen.Mapping.GPPoints;
using meldefen.Regiments.AI.Skitter;
using UnityEngine;
namespace meldefen.Regiments.AI.Swarm
{
    /// <summary>
    /// Spawns a platoon of choice. Useful for debugging
    /// </summary>
    [RequireComponent(typeof(FromToPointArray))]
    public class AIDebug_SpawnStaticSwarm : AIDebug_SpawnSwarm
    {
        public bool allowRetreat = true;

        public bool entrench = true;

        protected override void AssignMission(SwarmAI swarm)
        {
            IAIMission mission = new StaticDefMission(allowRetreat);

            swarm.SetMission(mission);
        }

        protected override Roach.RoachAI SpawnRoach(SkitterAI skitter, Vector3 position, Quaternion rot, PlatoonParameters pltParams)
        {
            var roach = base.SpawnRoach(skitter, position, rot, pltParams);
            if (entrench)
            {
                roach.platoon.trench.SetProtectionLevel(eTrenchState.Prepared);
            }
            return roach;
        }
    }
}
