/*
 * Directs a platoon to attack one target, switching between moving toward it and holding still to
 * engage it. OnStart sets the target as the platoon AI's priority target and picks the first
 * state. Execute then moves between Follow and Engage based on whether a weapon can currently be
 * used against the target. While following, a shared persistent timer limits how often a new move
 * toward the target is issued. IsExecuted ends the command when no weapon is viable, when the
 * target is inside minimum range, or when a target platoon is retreating.
 */
using UnityEngine;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Platoons.Modules;
using meldefen.Regiments.PositionTrackers;

namespace meldefen.Regiments
{
    public class AttackCommand : Command, ITargetedCommand
    {
        public ITargetable target { get; protected set; }        
        public eCmdStates state { get; protected set; }

        protected TargetFollower follower;
        /// <summary>
        /// Persistent timer with a duration of 1 that spaces out repaths. It is stopped straight
        /// after creation, so it only runs once FollowTarget starts it.
        /// </summary>
        protected MBTimer repathTimer;

        public AttackCommand(ITargetable target)
        {
            this.target = target;
            follower = new TargetFollower(target);
            repathTimer = TimerManager.active.GetPersistentTimer(1, "atk-repath");
            repathTimer.Stop();
        }

        public override void OnStart()
        {
            // A command that is already finished issues nothing. In that case state keeps its
            // default value, Follow.
            if (IsExecuted()) return;
            platoon.ai.SetPriorityTarget(target);
            if (IsTargetEngageable())
            {
                EngageTarget();
                state = eCmdStates.Engage;
            }
            else if(platoon.trench.state != eTrenchState.Prepared)
            {
                FollowTarget();
                state = eCmdStates.Follow;
            }
        }

        public override void Execute(float deltaTime)
        {
            if (IsExecuted()) return;
            switch(state)
            {
                case eCmdStates.Follow:
                    if(IsTargetEngageable())
                    {
                        EngageTarget();
                        state = eCmdStates.Engage;
                    }
                    else if(repathTimer.isDone)
                        FollowTarget();
                    break;
                case eCmdStates.Engage:
                    // A platoon in a Prepared trench stays in Engage even after the target stops
                    // being engageable, instead of leaving to chase it.
                    if(!IsTargetEngageable() && platoon.trench.state != eTrenchState.Prepared)
                    {
                        FollowTarget();
                        state = eCmdStates.Follow;
                    } break;
            }
        }

        protected virtual bool IsTargetEngageable()
        {            
            // Uses IsUsableVsTarget, which decides whether to engage now. IsExecuted uses the
            // separate IsViableVsTarget check to decide whether to give up entirely.
            return platoon.weaponQueries.IsUsableVsTarget(target);
        }

        protected virtual void FollowTarget()
        {
            repathTimer.Start();
            // The target position is read once here. The move goes to this snapshot, which is why
            // the repath timer is needed to follow a moving target.
            Vector3 followPoint = target.GetPosition();
            MoveCommandParameters followOptions = new MoveCommandParameters();
            platoon.movement.MoveTo(followPoint, followOptions);
        }

        /// <summary>
        /// Returns a standoff distance only when the platoon is at or inside its viable minimum
        /// range. For example, a minimum range of 100 and a distance of 80 give 105. At any greater
        /// distance it returns 0.
        /// </summary>
        protected virtual float GetDesiredDistance()
        {
            float targetDist = platoon.DistanceTo(target.GetPosition());
            if (targetDist <= platoon.weaponQueries.GetViableMinimumRange(target.targetType))
                return platoon.weaponQueries.GetViableMinimumRange(target.targetType) * 1.05f;
            return 0;
        }

        protected virtual void EngageTarget()
        {
            platoon.ai.SetPriorityTarget(target);
            platoon.movement.Stop(true);
        }

        public override bool IsExecuted()
        {
            bool hasNoViableWeapon = !platoon.weaponQueries.IsViableVsTarget(target);
            if (hasNoViableWeapon)
                return true;

            bool isTargetTooClose = platoon.weaponQueries.IsWithinMinRange(target);
            if (isTargetTooClose)
                return true;

            // Only targets that are platoons are checked for retreat. Other ITargetable targets
            // skip this check.
            PlatoonCore targetPlatoon = target as PlatoonCore;
            if(targetPlatoon != null)
                if (targetPlatoon.isRetreating)
                    return true;
            
            return false;
        }

        public override void OnAbortExecution()
        {
            base.OnAbortExecution();
            // Stops movement on abort and hands the persistent timer back to TimerManager, since
            // the command no longer uses it.
            platoon.movement.Stop(true);
            TimerManager.active.RemovePersistentTimer(repathTimer);
        }

        public enum eCmdStates
        {
            Follow,
            Engage
        }

        public Vector3 GetCurrentTarget() => target.GetPosition();

        public override string Info()
        {
            return "Attack: " + target.ToString();
        }
    }
}
