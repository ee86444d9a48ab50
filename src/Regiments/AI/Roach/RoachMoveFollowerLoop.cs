/*
 * Moves a follower roach, never the swarm leader, to its formation slot while the swarm has a
 * mission. OnStart queues a move to the slot and starts a persistent repath timer. Each timer tick
 * aborts the queued steps and queues a fresh move, using the leader's pathfinding mode. The loop
 * completes when any move leg finishes, or when the roach stops being a valid follower.
 */
using meldefen.Regiments;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.Navigation;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.AI.Roach
{
    public class RoachMoveFollowerLoop : RoachMoveLoopBase, IRoachLoop
    {
        protected MBTimer repathTimer;

        public string debugName => "MoveFollower";

        public RoachMoveFollowerLoop(RoachAI roach) : base()
        {
            this.roach = roach;
            state = eState.Idle;
            repathTimer = TimerManager.active.GetPersistentTimer(2, hint: "follower");
        }

        #region IRoachLoop
        public virtual bool IsSuitable()
        {
            if (swarm == null)
                return false;
            if (!swarm.hasMission)
                return false;
            // The leader drives its own movement, so this loop only applies to the other roaches.
            if (swarm.roachLister.leaderRoach == roach)
                return false;

            return true;
        }

        public override bool isComplete => state == eState.Complete;

        public override void OnStart()
        {
            base.OnStart();

            state = eState.Active;
            repathTimer.TimerElapsed += OnRepathTimerEvent;
            repathTimer.Start();

            MoveOrder move = new MoveOrder();
            move.Init(platoon, targetPosition);
            AddLoopStep(move, OnLegCompleted);
        }

        public override void OnCompletion()
        {
            base.OnCompletion();
            repathTimer.TimerElapsed -= OnRepathTimerEvent;
            repathTimer.Stop();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            repathTimer.TimerElapsed -= OnRepathTimerEvent;
            TimerManager.active.RemovePersistentTimer(repathTimer);
            repathTimer = null;
        }

        public override void OnUpdate()
        {
            base.OnUpdate(); //Update current command and sense

            if (state != eState.Active)
                return;

            if(!IsSuitable())
            {
                state = eState.Complete;
                return;
            }

            if (roach.platoon.parameters.isMechanized)
                DismountUpdate();
        }
        #endregion

        #region Helpers
        protected void OnRepathTimerEvent()
        {
            //if in Cmd Running, terminate all and clea
            repathTimer.Reset();
            // Aborts and drops the current move before a new one is queued, so only one leg is
            // ever pending.
            ClearLoopSteps();

            MoveOrder move = new MoveOrder();
            MoveCommandParameters moveParams = new MoveCommandParameters();
            // Copies the leader's pathfinding mode so followers path like the leader; this relies
            // on the swarm having a leader roach.
            moveParams.pfMode = swarm.roachLister.leaderRoach.platoon.movement.pfMode;
            move.Init(platoon, targetPosition, mcp: moveParams);
            AddLoopStep(move, OnLegCompleted);
        }

        protected void OnLegCompleted()
        {
            state = eState.Complete;
        }

        /// <summary>
        /// Read fresh on every access, so each repath targets the slot's current position.
        /// </summary>
        private Vector3 targetPosition => roach.swarm.formations.GetPosition(roach);
        #endregion
    }
}
