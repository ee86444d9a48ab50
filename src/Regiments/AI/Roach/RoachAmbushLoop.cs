/*
 * Ambush behaviour for a roach in cover, or a recon platoon, that is not spotted: the platoon
 * holds fire until a relevant threat appears or it is spotted. On exit its previous fire mode
 * comes back and a 30-second cooldown blocks the next ambush. Spotting or a threat restores fire
 * mode at once, while merely stopping being suitable restores it through a 3-second delay timer.
 */
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.InfluenceMap;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.UserActions;
using meldefen.Regiments.UserActions.Move;
using MoreLinq;

namespace meldefen.Regiments.AI.Roach
{
    public class RoachAmbushLoop : RoachLoopBase, IRoachLoop
    {
        /// <summary>
        /// Fire mode in effect when the ambush started, restored on exit.
        /// </summary>
        private meldefen.Regiments.Platoons.eFireMode bkpMode;

        private MBTimer delaySwitchTimer;
        private MBTimer ambushCooldown;
        
        public string debugName => "Ambush";

        public RoachAmbushLoop(RoachAI roach)
        {
            this.roach = roach;
            this.state = eState.Idle;
            delaySwitchTimer = TimerManager.active.GetPersistentTimer(3, "roachloop_ambush");
            ambushCooldown = TimerManager.active.GetPersistentTimer(30, "roachloop_ambush_cd");
            // Both timers start out finished, so the cooldown does not block the first ambush.
            ambushCooldown.ForceFinish();
            delaySwitchTimer.ForceFinish();
            delaySwitchTimer.TimerElapsed += DelayTimerElapsedHandler;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            if (delaySwitchTimer != null)
            {
                delaySwitchTimer.TimerElapsed -= DelayTimerElapsedHandler;
                TimerManager.active.RemovePersistentTimer(delaySwitchTimer);
            }
            TimerManager.active.RemovePersistentTimer(ambushCooldown);
        }

        public virtual bool IsSuitable()
        {
            if (swarm == null)
                return false;
            if (!ambushCooldown.isDone)
                return false;

            if (IsAmbushValid())
                return true;

            return false;
        }

        public override bool isComplete
        {
            get { return state == RoachLoopBase.eState.Complete; }
        }

        /// <summary>
        /// Cover counts for any platoon, and recon platoons qualify even in the open; in either
        /// case, being spotted or under fire cancels the ambush.
        /// </summary>
        private bool IsAmbushValid()
        {
            return (platoon.mobility.isInCover || platoon.parameters.displayType == eDisplayType.Recon) &&
                   !IsSpotted();
        }

        private bool IsSpotted()
        {
            return platoon.IsSpotted() || platoon.status.underFireStatus.isActive;
        }

        public override void OnStart()
        {
            base.OnStart();
            state = RoachLoopBase.eState.Active;

            // Stopping a pending delayed restore keeps it from switching the fire mode back in the
            // middle of this new ambush.
            delaySwitchTimer.Stop();
            bkpMode = platoon.fireMode.currentMode;
            platoon.fireMode.SwitchTo(meldefen.Regiments.Platoons.eFireMode.HoldFire);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            if (IsSpotted())
            {
                DelayTimerElapsedHandler();
                state = RoachLoopBase.eState.Complete;
                return;
            }

            if (!IsSuitable())
            {
                // When the loop simply stops being suitable, the delay timer restores the fire
                // mode three seconds later instead of at once.
                delaySwitchTimer.Start();
                state = RoachLoopBase.eState.Complete;
                return;
            }

            for (int i = 0; i < swarm.threats.reports.Count; i++)
            {
                if (IsThreatRelevant(swarm.threats.reports[i]))
                {
                    DelayTimerElapsedHandler();
                    state = RoachLoopBase.eState.Complete;
                    return;
                }
            }
        }

        private void DelayTimerElapsedHandler()
        {
            platoon.fireMode.SwitchTo(bkpMode);
            ambushCooldown.Start();
        }

        private bool IsThreatRelevant(SwarmThreatReport threat)
        {
            if (!threat.isValid)
                return false;
            // Threats rated below 0.2 never break the ambush, which is a lower bar than the 0.33
            // used by the combat loops.
            if (threat.Rating < 0.2f)
                return false;
            if (!platoon.weaponQueries.IsUsableVsTarget(threat.threatPlatoon, true))
                return false;
            return true;
        }
    }
}
