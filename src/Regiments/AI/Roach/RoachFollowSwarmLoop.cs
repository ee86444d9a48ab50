/*
 * Moves a platoon toward the mass center of a given swarm until it is within followDist, then
 * ends. A SwarmMassCenterTracker follows the center. A repath timer started in OnStart issues a
 * MoveOrder on each tick while the platoon is still too far. OnUpdate completes the loop once the
 * platoon is under fire or close enough. OnDestroy drops the persistent timer and unregisters the
 * tracker.
 */
using meldefen.Regiments;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.PositionTrackers;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.AI.Roach
{
    public class RoachFollowSwarmLoop : RoachLoopBase, IRoachLoop
    {
        protected SwarmAI swarmToFollow;
        protected SwarmMassCenterTracker tracker;
        protected IRanger ranger;

        protected MBTimer repathTimer;
        protected float followDist;
        public string debugName => "FollowSwarm";

        public RoachFollowSwarmLoop(RoachAI roach, SwarmAI swarmToFollow, float followDist = 150)
        {
            this.roach = roach;
            state = eState.Idle;
            this.swarmToFollow = swarmToFollow;
            this.followDist = followDist;

            // The tracker follows the swarm's mass center and must be unregistered in OnDestroy.
            tracker = new SwarmMassCenterTracker(swarmToFollow);
            // Built with 0 and followDist; IsCloseEnoughToSwarm asks it whether the distance to
            // the tracked center is in range.
            ranger = new BasicRanger(0, followDist);
            repathTimer = TimerManager.active.GetPersistentTimer(1, hint: "artypos"); // We can share a timer since it's pretty generic - and they'll always refersh because realtime sense disappeared
        }

        public virtual bool IsSuitable()
        {
            if (platoon.status.underFireStatus.isActive)
                return false;
            // Being close enough already makes the loop unsuitable, so it only starts for platoons
            // that are out of range.
            if (IsCloseEnoughToSwarm())
                return false;
            return true;
        }

        public override bool isComplete => state == eState.Complete;

        public override void OnStart()
        {
            base.OnStart();

            state = eState.Active;
            // Subscription happens here and is undone in OnCompletion and OnDestroy, so each
            // activation adds exactly one handler.
            repathTimer.TimerElapsed += OnRepathTimerEvent;
            repathTimer.Start();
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
            tracker.UnregisterFromUpdateManager();
        }

        public override void OnUpdate()
        {
            base.OnUpdate(); //Update current command and sense

            if (state != eState.Active)
                return;

            if (!IsSuitable())
            {
                state = eState.Complete;
                return;
            }

            // Mechanized platoons may dismount while following; no attack order is passed in.
            if (platoon.parameters.isMechanized)
                RoachUtils.ConsiderDismounting_Combat(roach, null, 225, 400);
        }

        #region Helpers

        protected bool IsCloseEnoughToSwarm()
        {
            // An invalid tracker counts as close enough, so the loop ends instead of moving toward
            // an unknown position.
            if (!tracker.isValid)
                return true;
            return ranger.IsInRange(roach.platoon.DistanceTo(tracker.position));
        }

        protected void OnRepathTimerEvent()
        {
            // Reset runs on every tick, before the distance check, so it happens even when no move
            // is needed.
            repathTimer.Reset();

            if (!IsCloseEnoughToSwarm())
            {
                // The order is issued directly rather than queued as a loop step, so nothing here
                // completes the loop when the move ends; only OnUpdate's suitability check does.
                MoveOrder move = new MoveOrder();
                Vector3 posForCommand = tracker.position;
                move.Init(platoon, posForCommand);
                move.Issue();
            }
        }

        #endregion
    }
}
