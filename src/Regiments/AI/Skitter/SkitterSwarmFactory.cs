/*
 * Builds swarm AIs at runtime. Each swarm gets a new child GameObject under the AI, a SwarmAI with
 * its nexus, and roach lister, threat, behaviour and formation components. The nexus and each
 * component are linked to each other before the formation manager is initialised with the
 * capacity. The public overload sizes the swarm to a roach list and registers every roach in it.
 */
using System.Collections.Generic;
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Swarm;
using UnityEngine;


namespace meldefen.Regiments.AI.Skitter
{
    public class SkitterSwarmFactory
    {
        private SkitterAI skitter;

        /// <summary>
        /// Increases for each swarm this factory makes, giving the names SwarmAI_0, SwarmAI_1 and
        /// so on. Each new factory starts again at 0.
        /// </summary>
        private int count;

        public SkitterSwarmFactory(SkitterAI skitter)
        {
            this.skitter = skitter;
            this.count = 0;
        }


        protected SwarmAI MakeSwarm(eSwarmType type, int capacity)
        {
            var name = "SwarmAI_" + count++;

            // Create object
            GameObject gObj = new GameObject(name);
            gObj.transform.parent = skitter.transform;

            // Add nexus
            var nexus = gObj.AddComponent<SwarmNexus>();

            // Add core
            var swarm = gObj.AddComponent<SwarmAI>();
            swarm.skitter = skitter;
            swarm.swarmType = type;

            // Bind parents
            nexus.swarm = swarm;
            swarm.nexus = nexus;

            // Add secondary components
            var roachLister = gObj.AddComponent<SwarmRoachLister>();
            nexus.roachLister = roachLister;
            roachLister.nexus = nexus;

            var threats = gObj.AddComponent<SwarmThreats>();
            nexus.threats = threats;
            threats.nexus = nexus;

            var behaviour = gObj.AddComponent<SwarmBehaviour>();
            nexus.behaviour = behaviour;
            behaviour.nexus = nexus;

            var formations = gObj.AddComponent<SwarmFormationManager>();
            nexus.formations = formations;
            formations.nexus = nexus;
            

            // Init with events
            formations.Init(swarm, capacity);


            // Return
            return swarm;
        }


        /// <summary>
        /// Capacity is roaches.Count taken before registration, so three roaches give a capacity of
        /// 3.
        /// </summary>
        public SwarmAI MakeSwarm(eSwarmType type, List<RoachAI> roaches)
        {
            // Get the swarm
            var swarm = MakeSwarm(type, roaches.Count);

            // Add these roaches to the list
            roaches.ForEach(r => swarm.roachLister.RegisterRoach(r));

            return swarm;
        }


    }
}
