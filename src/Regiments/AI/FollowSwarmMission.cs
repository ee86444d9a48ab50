/*
 * Makes a swarm trail another swarm. ApplyTo registers it as a follower of the target and gives
 * every roach the follow behaviour, passing the target and 100f. The mission completes once the
 * followed swarm reads as null. On abort or completion the base reset runs first, then the
 * follower is unregistered if both swarms are still present.
 */
using UnityEngine;

using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Swarm;

namespace meldefen.Regiments.AI
{
    public class FollowSwarmMission : MissionBase, IAIMission
    {
        string IAIMission.debugName { get => "FollowSwarm"; }

        private SwarmAI swarmToFollow;

        public FollowSwarmMission(SwarmAI swarmToFollow)
        {
            this.swarmToFollow = swarmToFollow;
        }

        public void ApplyTo(SwarmAI swarm)
        {
            taskedSwarm = swarm;
            swarmToFollow.RegisterFollower(swarm);
            SetBehaviours();
        }

        public bool isCompleted
        {
            get => (swarmToFollow.isNull());
        }

        public override void OnAbort()
        {
            base.OnAbort();
            if (swarmToFollow.isNotNull() && taskedSwarm.isNotNull())
                swarmToFollow.UnregisterFollower(taskedSwarm);
        }

        public override void OnCompletion()
        {
            base.OnCompletion();
            if (swarmToFollow.isNotNull() && taskedSwarm.isNotNull())
                swarmToFollow.UnregisterFollower(taskedSwarm);
        }

        protected override RoachBehaviour MakeBehaviour(RoachAI roach)
        {
            return RoachBehaviourFactory.FollowSwarmBehaviour(roach, swarmToFollow, 100f);
        }
    }
}
