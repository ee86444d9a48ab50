/*
 * Ties a roach to its side, an optional SkitterAI and an optional swarm, and withdraws it from
 * that swarm when its own platoon is removed. Swarm rank is its position in the swarm lister's
 * roach list.
 */
using System;
using UnityEngine;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.AI.Skitter;
using static meldefen.Regiments.AI.Swarm.SwarmRoachLister;
using meldefen.Regiments.AI.Swarm;

namespace meldefen.Regiments.AI.Roach
{
    public class RoachAI : RoachBase
    {
        public SwarmAI swarm;

        protected SwarmRoachLister lister;
        protected bool isInSwarm;

        public SkitterAI skitter;
        public eSides side;

        /// <summary>
        /// The leader is the roach at index 0 of the lister's list; outside a swarm, isLeader is
        /// false and swarmID is -1.
        /// </summary>
        public bool isLeader => isInSwarm && lister.roaches.IndexOf(roach) == 0;
        public int swarmID => isInSwarm ? lister.roaches.IndexOf(roach) : -1;

        public void Init(eSides side)
        {
            this.side = side;
        }
        public void Init(SkitterAI skitter)
        {
            this.skitter = skitter;
            this.side = skitter.side;
        }
        /// <summary>
        /// Passing null clears swarm membership: isInSwarm becomes false and lister becomes null.
        /// </summary>
        public void SwarmInit(SwarmAI swarm)
        {
            this.swarm = swarm;
            this.isInSwarm = swarm != null;
            this.lister = this.isInSwarm ? swarm.roachLister : null;
        }

        protected virtual void Awake()
        {
            PlatoonEvents.PlatoonRemoved += this.PlatoonRemovedHandler;
        }
        void OnDisable()
        {
            PlatoonEvents.PlatoonRemoved -= this.PlatoonRemovedHandler;
        }

        void PlatoonRemovedHandler(PlatoonCore plt, PlatoonDeathEventData pded)
        {
            if (plt != this.platoon)
            {
                return;
            }

            this.RemoveFromSwarm();
            // The handler is detached once its own platoon is gone, since later removals can no
            // longer concern this roach.
            PlatoonEvents.PlatoonRemoved -= this.PlatoonRemovedHandler;
        }

        public void RemoveFromSwarm()
        {
            if (this.swarm != null)
            {
                this.swarm.roachLister.UnregisterRoach(this);
            }
        }
    }
}
