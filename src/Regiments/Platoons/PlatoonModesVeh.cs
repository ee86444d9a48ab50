/*
 * Runs vehicle mode changes as a small state machine driven by Update. SwitchTo checks the
 * request, then either retreats at once and schedules removal after 30 seconds, or starts a
 * 3-second timer and records targetMode. On the next Idle frame Update sees the mismatch, raises
 * ModeChangeStarted and waits in Transition until the timer ends, when DoSwitch applies the mode.
 * The timer is taken from TimerManager and returned on removal.
 */
using UnityEngine;
using UnityEngine.AI;
using meldefen.Regiments.Commanders;

namespace meldefen.Regiments.Platoons
{
    public class PlatoonModesVeh : PlatoonModes
    {
        public override float transitionProgress => transitionTimer.relativeTimeLeft;

        protected MBTimer transitionTimer;

        protected override void Awake()
        {
            base.Awake();
            transitionTimer = TimerManager.active.GetPersistentTimer(3f, "transition");
            // Starts in the done state until SwitchTo restarts it.
            transitionTimer.ForceFinish();
        }

        protected override void PltRemovedHandler(PlatoonCore plt, PlatoonDeathEventData pded)
        {
            base.PltRemovedHandler(plt, pded);
            if (!IsEventApplicable(plt)) return;
            TimerManager.active.RemovePersistentTimer(transitionTimer);
        }

        private void Update()
        {
            if (NullChecks.isNull(transitionTimer) || NullChecks.isNull(platoon) || NullChecks.isNull(events))
            {
                return;
            }

            switch (state)
            {
                case eState.Idle:
                    // if not in transition, but ordered to transition, start transit
                    if (currentMode != targetMode)
                    {
                        state = eState.Transition;
                        events.OnModeChangeStarted(targetMode);
                    }
                    break;

                case eState.Transition:
                    // if in transition, and transition is over, apply the changes
                    if (transitionTimer.isDone)
                    {
                        DoSwitch(targetMode);
                        state = eState.Idle; // must be called after DoSwitch
                    }
                    break;

                case eState.RetreatFinalize:
                    // && binds tighter than ||, so the visibility test pairs only with the
                    // progress test. Either that pair or a finished timer removes the platoon.
                    if (transitionTimer.isDone || transitionProgress > 0.8f && !platoon.IsVisibleToPlr())
                    {
                        platoon.Remove(false);
                        state = eState.Idle;
                    }
                    break;
            }
        }


        public override void SwitchTo(ePltMode newMode)
        {
            if (newMode == currentMode) return;
            // Standard and Special requests need ChangeModeOrder.IsValidPlatoon to accept the
            // platoon, while Retreat skips this check.
            if (newMode == ePltMode.Special && !ChangeModeOrder.IsValidPlatoon(platoon)) return;
            if (newMode == ePltMode.Standard && !ChangeModeOrder.IsValidPlatoon(platoon)) return;

            // Retreat is handled before the transition check, so it overrides a pending change and
            // restarts the timer at 30 seconds.
            if (newMode == ePltMode.Retreat)
            {
                events.OnModeChangeStarted(newMode);
                DoSwitch(ePltMode.Retreat);

                if (platoon.status.IsUnderFire)
                {
                    meldefen.Regiments.Audio.VoiceReportsManager.active.AddVoiceReport(eVoiceReportTypes.Retreating, platoon.commander, platoon.voiceNationality);
                }

                transitionTimer.Start(30f);
                state = eState.RetreatFinalize;
                return;
            }

            // New requests are dropped while another change is pending. Example: a switch from
            // Standard to Special starts a 3-second timer, the next frame enters Transition, and
            // about 3 seconds later DoSwitch(Special) runs.
            if (isInTransition && newMode != ePltMode.Retreat) return;

            transitionTimer.Start(3f);
            targetMode = newMode;
        }

        public override void InstantSwitchTo(ePltMode newMode)
        {
            if (newMode == currentMode) return;
            // Skips the timer and ModeChangeStarted, and a Retreat here does not schedule removal.
            DoSwitch(newMode);
        }

        private void DoSwitch(ePltMode newMode)
        {
            targetMode = newMode;
            currentMode = newMode;

            events.OnModeChange(newMode);

            // Each mode leaves exactly one of the three mode affects enabled.
            switch (newMode)
            {
                case ePltMode.Standard:
                    modifiers.EnableAffect(eAffectType.Affect_StandardMode);
                    modifiers.DisableAffect(eAffectType.Affect_SpecialMode);
                    modifiers.DisableAffect(eAffectType.Affect_RetreatMode);
                    break;

                case ePltMode.Special:
                    modifiers.DisableAffect(eAffectType.Affect_StandardMode);
                    modifiers.EnableAffect(eAffectType.Affect_SpecialMode);
                    modifiers.DisableAffect(eAffectType.Affect_RetreatMode);
                    break;

                case ePltMode.Retreat:
                    modifiers.DisableAffect(eAffectType.Affect_StandardMode);
                    modifiers.DisableAffect(eAffectType.Affect_SpecialMode);
                    modifiers.EnableAffect(eAffectType.Affect_RetreatMode);
                    events.OnRetreat();
                    break;
            }
        }
    }
}
