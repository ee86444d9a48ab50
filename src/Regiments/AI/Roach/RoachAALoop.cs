/*
 * Anti-air behaviour for a roach: while the swarm reports an aircraft or helicopter this platoon
 * can engage, it keeps an attack order on one such target. The loop re-evaluates when started and
 * each time a five-second persistent timer elapses. It marks itself complete once no usable air
 * target remains, checked on timer ticks and in OnUpdate.
 */
using meldefen.Regiments.Aircraft;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.UserActions;
using meldefen.Regiments.UserActions.Move;
using UnityEngine;

namespace meldefen.Regiments.AI.Roach
{
    public class RoachAALoop : RoachLoopBase, IRoachLoop
    {
        protected MBTimer reconsiderTimer;

        protected ITargetable target;
        protected AttackCommand atkCmd;

        public virtual string debugName => "AA";
        
        public RoachAALoop(RoachAI roach)
        {
            this.roach = roach;
            this.state = RoachLoopBase.eState.Idle;
            // The timer is persistent and owned by this loop; OnDestroy hands it back to the
            // TimerManager.
            reconsiderTimer = TimerManager.active.GetPersistentTimer(5, "AI combat loop");
        }
        
        public virtual bool IsSuitable()
        {
            if (swarm == null)
                return false;
            if (CanShootAtAnyone())
                return true;

            return false;
        }

        public override bool isComplete
        {
            get { return state == RoachLoopBase.eState.Complete; }
        }

        public override void OnStart()
        {
            base.OnStart();
            state = RoachLoopBase.eState.Active;
            // Mechanized platoons are switched to ePltMode.Special before engaging.
            if (platoon.parameters.isMechanized)
            {
                platoon.mode.SwitchTo(ePltMode.Special);
            }
            reconsiderTimer.TimerElapsed += OnReconsiderTimerElapsed;
            reconsiderTimer.Start();
            // Calling the handler directly makes the first target choice now instead of after the
            // first five seconds.
            OnReconsiderTimerElapsed();
        }

        public override void OnCompletion()
        {
            base.OnCompletion();
            reconsiderTimer.TimerElapsed -= OnReconsiderTimerElapsed;
            reconsiderTimer.Stop();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            reconsiderTimer.TimerElapsed -= OnReconsiderTimerElapsed;
            TimerManager.active.RemovePersistentTimer(reconsiderTimer);
            reconsiderTimer = null;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            if (!IsSuitable())
            {
                state = eState.Complete;
                return;
            }
        }

        protected virtual void OnReconsiderTimerElapsed()
        {
            reconsiderTimer.Reset();
            if (!IsSuitable())
            {
                state = eState.Complete;
                return;
            }

            ITargetable target;
            // A new target is chosen only when there is none, there is no attack command, or the
            // last attack command has executed, so a running attack is not switched to another
            // target.
            if ((NullChecks.isNull(this.target) || NullChecks.isNull(atkCmd) || atkCmd.IsExecuted()) && TryGetTarget(out target))
            {
                this.target = target;
                atkCmd = (AttackCommand) new AttackOrder(platoon, this.target).Issue()[0];
            }
        }

        /// <summary>
        /// Aircraft reports are searched first, so any usable aircraft beats a helicopter. Among
        /// helicopter platoons in the ground threat reports, the first usable one in list order
        /// wins, not the nearest.
        /// </summary>
        protected bool TryGetTarget(out ITargetable target)
        {
            target = null;
            for (int i = 0; i < swarm.threats.airReports.Count; i++)
            {
                AirUnitCore airUnitCore = swarm.threats.airReports[i].threatAir;
                if (!NullChecks.isNull(airUnitCore) && platoon.weaponQueries.IsUsableVsTarget(airUnitCore, false, true))
                {
                    target = airUnitCore;
                    return true;
                }
            }

            for (int i = 0; i < swarm.threats.reports.Count; i++)
            {
                SwarmThreatReport threat = swarm.threats.reports[i];
                if (!NullChecks.isNull(threat.threatPlatoon) && threat.threatPlatoon.parameters.isHelicopter &&
                    platoon.weaponQueries.IsUsableVsTarget(threat.threatPlatoon, false, true))
                {
                    target = threat.threatPlatoon;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Runs the same search as TryGetTarget and discards the result, so IsSuitable scans both
        /// report lists in full when nothing is found.
        /// </summary>
        protected bool CanShootAtAnyone()
        {
            ITargetable t;
            return TryGetTarget(out t);
        }
    }
}
