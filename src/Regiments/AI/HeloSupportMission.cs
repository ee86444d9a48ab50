/*
 * Attaches a swarm as helicopter support to a combat swarm: it is registered as that swarm's
 * follower, and each roach gets the factory's helo behaviour toward it. isCompleted is always
 * false, so the mission ends only through OnAbort. OnAbort resets behaviours, raises
 * OnMissionFinished and unregisters the follower when both swarms remain.
 */
using UnityEngine;

using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Swarm;

namespace meldefen.Regiments.AI
{
    public class HeloSupportMission : MissionBase, IAIMission
    {
        string IAIMission.debugName { get => "HeloSupport"; }

        private SwarmAI swarmToSupport;        

        public HeloSupportMission(SwarmAI combatSwarm)
        {
            swarmToSupport = combatSwarm;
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
            get => false;
        }

        protected override RoachBehaviour MakeBehaviour(RoachAI roach)
        {
            return RoachBehaviourFactory.HeloBehaviour(roach, swarmToSupport);
        }
    }
}
