/*
 * Gives a swarm an artillery role that is not tied to another swarm. Every roach gets the
 * factory's artillery behaviour, and a persistent 120-second timer, started at construction, gates
 * completion. The mission is done only once that timer has run and no roach's platoon is actively
 * attacking. Both ending paths remove the timer from the TimerManager.
 */
using UnityEngine;

using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Swarm;

namespace meldefen.Regiments.AI
{
    public class ArtyGeneralSupportMission : MissionBase, IAIMission
    {
        string IAIMission.debugName { get => "ArtySupport General"; }

        private MBTimer gsResetTimer;

        public ArtyGeneralSupportMission()
        {
            gsResetTimer = TimerManager.active.GetPersistentTimer(120f);
            gsResetTimer.Start();
        }

        public void ApplyTo(SwarmAI swarm)
        {
            taskedSwarm = swarm;
            SetBehaviours();
        }

        public override void OnAbort()
        {
            base.OnAbort();
            TimerManager.active.RemovePersistentTimer(gsResetTimer);
            gsResetTimer = null;
        }

        public override void OnCompletion()
        {
            base.OnCompletion();
            TimerManager.active.RemovePersistentTimer(gsResetTimer);
            gsResetTimer = null;
        }

        public bool isCompleted
        {
            // TrueForAll on an empty roach list returns true, so a swarm with no roaches completes
            // as soon as the timer is done.
            get => (gsResetTimer.isDone) && (taskedSwarm.roachLister.roaches.TrueForAll(r => r.platoon.status.attackingStatus.isActive == false));
        }

        protected override RoachBehaviour MakeBehaviour(RoachAI roach)
        {
            return RoachBehaviourFactory.ArtilleryBehaviour(roach);
        }
    }
}
