/*
 * Tasks a swarm with artillery support for one given swarm. ApplyTo registers the tasked swarm as
 * a follower of the supported swarm and gives every roach artillery behaviour aimed at it. On
 * abort or completion, the base class first resets behaviours, then the follower is unregistered
 * if both swarms still exist.
 */
using UnityEngine;

using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Swarm;

namespace meldefen.Regiments.AI
{
    public class ArtySupportMission : MissionBase, IAIMission
    {
        string IAIMission.debugName { get => "ArtySupport Direct"; }

        protected SwarmAI swarmToSupport;
        /// <summary>
        /// Records whether a non-null swarm was passed in; without one the mission never completes.
        /// </summary>
        protected bool swarmSet;

        public ArtySupportMission(SwarmAI swarmToSupport)
        {
            if (swarmToSupport != null)
            {
                this.swarmToSupport = swarmToSupport;
                swarmSet = true;
            }
        }

        public void ApplyTo(SwarmAI swarm)
        {
            taskedSwarm = swarm;
            swarmToSupport.RegisterFollower(swarm);
            SetBehaviours();
        }

        public override void OnAbort()
        {
            base.OnAbort();
            if (swarmToSupport.isNotNull() && taskedSwarm.isNotNull())
                swarmToSupport.UnregisterFollower(taskedSwarm);
        }

        public override void OnCompletion()
        {
            base.OnCompletion();
            if (swarmToSupport.isNotNull() && taskedSwarm.isNotNull())
                swarmToSupport.UnregisterFollower(taskedSwarm);
        }

        public bool isCompleted
        {
            get
            {
                if (!swarmSet)
                    return false;
                // Once a swarm was set, the mission completes only when the supported swarm later
                // reads as null through IsNull.
                return swarmToSupport.IsNull();
            }
        }

        protected override RoachBehaviour MakeBehaviour(RoachAI roach)
        {
            return RoachBehaviourFactory.ArtilleryBehaviour(roach, swarmToSupport);
        }
    }
}
