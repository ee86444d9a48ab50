using System;
using System.Collections.Generic;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.AI.Roach;
using UnityEngine;


namespace meldefen.Regiments.AI.Skitter
{
    /// <summary>
    /// Tracks roaches for this commander's non-slave platoons and attaches AI to each on spawn.
    /// </summary>
    public class SkitterRoachLister : SkitterBase
    {
        public List<RoachAI> subordinateRoaches { get; protected set; }


        //CALLBACKS
        protected override void Awake()
        {
            base.Awake();

            subordinateRoaches = new List<RoachAI>();

            PlatoonEvents.PlatoonFullSpawned += PltSpawnedHandler;
            PlatoonEvents.PlatoonRemoved += PltRemovedHandler;
        }


        void OnDisable()
        {
            PlatoonEvents.PlatoonFullSpawned -= PltSpawnedHandler;
            PlatoonEvents.PlatoonRemoved -= PltRemovedHandler;
        }



        // Add a roach that the leader just spawned
        private void PltSpawnedHandler(PlatoonCore platoon)
        {
            // The duplicate check stops a repeated spawn event from injecting a second AI.
            if (
                    platoon.commander == this.skitter.commander && 
                    !this.subordinateRoaches.Exists(r => r.platoon == platoon) &&
                    !platoon.isSlave
                )
            {
                InjectRoachAI(platoon); // Add new AI to all spawning platoon
            }
        }

        
        // Remove a roach if it died
        private void PltRemovedHandler(PlatoonCore platoon, PlatoonDeathEventData pded)
        {
            // Exactly one matching roach must exist; zero or duplicates throw.
            if (platoon.commander == this.skitter.commander && !platoon.isSlave)
            {
                int removalCount = subordinateRoaches.RemoveAll(subr => subr.platoon == platoon);

                if (removalCount != 1) { throw new UnityException("RoachLister Exception: Removed " + platoon.name + " " + removalCount.ToString() + " times"); }
            }
        }





        // Injects an RoachAI into the platoon prefab
        protected RoachAI InjectRoachAI(PlatoonCore platoon)
        {
            // Check for already existing roach
            var possroach = platoon.gameObject.GetComponent<RoachAI>();
            // Injecting twice would give one platoon two roach AIs.
            if (possroach != null) { throw new UnityException("RoachLister Exception: Injecting AI into active Roach"); }


            // Add nexus
            var nexus = platoon.gameObject.AddComponent<RoachNexus>();
            nexus.platoon = platoon; // native patterns have to bind backwards first


            // Add roach AI
            var possRoach = platoon.gameObject.AddComponent<RoachAI>();
            possRoach.Init(this.skitter);

            // Bind the nexus to roach ai
            possRoach.nexus = nexus;
            nexus.roach = possRoach;


            // Mark that platoon has a roach
            platoon.hasRoachAI = true;


            // Add roach danger knowledge const
            var dmeter = platoon.gameObject.AddComponent<RoachDangerometer>();
            dmeter.nexus = nexus;
            nexus.danger = dmeter;


            // Add roach logistics mechanism
            var logic = platoon.gameObject.AddComponent<RoachLogic>();
            logic.nexus = nexus;
            nexus.logic = logic;


            // Register
            subordinateRoaches.Add(possRoach);

            return possRoach;
        }


    }
}
