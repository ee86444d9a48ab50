/*
 * Handles infantry mode changes, where SwitchTo acts only on Retreat. A retreat is applied at
 * once, then a 30-second timer runs in the RetreatFinalize state until Update removes the platoon.
 * The timer is taken from TimerManager in Awake and returned when this platoon is removed.
 */
using UnityEngine;
using UnityEngine.AI;
using meldefen.Regiments.Commanders;

namespace meldefen.Regiments.Platoons
{
    public class PlatoonModesInf : PlatoonModes
    {
        public override float transitionProgress => transitionTimer.relativeTimeLeft;

        protected MBTimer transitionTimer;

        protected override void Awake()
        {
            base.Awake();
            transitionTimer = TimerManager.active.GetPersistentTimer(2f, "transition");
            // Forced to finish so the timer reads done until a mode change starts it.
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
            // Update does nothing until all three references exist.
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
                        state = eState.Idle;
                    }
                    break;

                case eState.RetreatFinalize:
                    // The platoon is removed when the timer finishes, or earlier once
                    // relativeTimeLeft exceeds 0.8 while the player cannot see it.
                    if (transitionTimer.isDone || (transitionProgress > 0.8f && !platoon.IsVisibleToPlr()))
                    {
                        platoon.Remove(false);
                        state = eState.Idle;
                    }
                    break;
            }
        }


        public override void SwitchTo(ePltMode newMode)
        {
            // Modes other than Retreat pass through without any effect.
            if (newMode == currentMode) return;

            if (newMode == ePltMode.Retreat)
            {
                events.OnModeChangeStarted(newMode);
                // DoSwitch sets both modes to Retreat, so no pending change remains while the
                // retreat runs.
                DoSwitch(ePltMode.Retreat);

                if (platoon.status.IsUnderFire)
                {
                    meldefen.Regiments.Audio.VoiceReportsManager.active.AddVoiceReport(eVoiceReportTypes.Retreating, platoon.commander, platoon.voiceNationality);
                }

                transitionTimer.Start(30f);
                state = eState.RetreatFinalize;
            }
        }

        public override void InstantSwitchTo(ePltMode newMode)
        {
            // Skips the timer and ModeChangeStarted. A Retreat here raises Retreated but does not
            // schedule removal.
            if (newMode == currentMode) return;
            DoSwitch(newMode);
        }

        private void DoSwitch(ePltMode newMode)
        {
            targetMode = newMode;
            currentMode = newMode;

            events.OnModeChange(newMode);

            // The same three affects are enabled for every mode; Retreat only adds the Retreated
            // event.
            modifiers.EnableAffect(eAffectType.Affect_InfDismounted);
            modifiers.EnableAffect(eAffectType.Affect_InfOnlyBonus);
            modifiers.EnableAffect(eAffectType.Affect_SpecialMode);

            switch (newMode)
            {
                case ePltMode.Standard:
                case ePltMode.Special:
                    break;

                case ePltMode.Retreat:
                    events.OnRetreat();
                    break;
            }
        }
    }
}
