/*
 * Keeps the skitter's list of live swarms. FormSwarm has the factory, which Awake builds from the
 * skitter, make a swarm and records it; DissolveSwarm dissolves a listed swarm and drops it. Every
 * scene update dissolves and removes any swarm whose roach count has fallen to zero. On scene
 * unloading the remaining swarms are dissolved one by one, so Awake must have run before any of
 * these calls.
 */
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Swarm;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.AI.Skitter
{
    public class SkitterSwarmLister : SkitterBase
    {
        public List<SwarmAI> swarms { get; protected set; }
        private SkitterSwarmFactory factory;

        protected override void Awake()
        {
            base.Awake();
            this.swarms = new List<SwarmAI>();
            this.factory = new SkitterSwarmFactory(base.skitter);
        }

        protected override void SceneUpdate()
        {
            // гарантированно диссолвит свармы без роев
            this.swarms.Where(s => s.roachLister.roachCount == 0)
                .ForEach(s => s.Dissolve());
            
            // удаление пустых свармов
            this.swarms.RemoveAll(s => s.roachLister.roachCount == 0);
        }

        protected override void OnSceneUnloading()
        {
            base.OnSceneUnloading();

            // DissolveSwarm removes the first element on each pass, so the loop shrinks the list
            // until it is empty.
            while (!this.swarms.IsNullOrEmpty())
            {
                this.DissolveSwarm(this.swarms.First());
            }
        }

        public SwarmAI FormSwarm(eSwarmType type, List<RoachAI> roaches)
        {
            var swarm = this.factory.MakeSwarm(type, roaches);
            this.swarms.Add(swarm);
            return swarm;
        }

        public void DissolveSwarm(SwarmAI swarm)
        {
            // Only swarms recorded by this lister may be dissolved here; an unknown swarm throws
            // rather than being dissolved.
            if (this.swarms.Contains(swarm) == false) 
            {
                throw new Exception("Trying to dissolve swarm that's not in SwarmLister");
            }

            swarm.Dissolve();
            this.swarms.Remove(swarm);
        }
    }
}
