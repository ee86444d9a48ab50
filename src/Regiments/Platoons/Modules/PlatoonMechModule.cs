/*
 * Manages a mechanized platoon's dismounted infantry. Starting a switch to Special with alive
 * dismounts enables the InfDismounted affect, while finishing a change to Standard or Retreat
 * disables it; the affect is also dropped whenever no boids are alive. For player platoons, Update
 * switches to Special once the platoon sits in Standard with a prepared trench. It switches back
 * to Standard when the platoon starts non-rotational movement after such an automatic switch.
 * Starting any change to Standard blocks both automatic switches for 30 seconds.
 */
using UnityEngine;
using meldefen.Regiments.GUI;

namespace meldefen.Regiments.Platoons.Modules
{
    public class PlatoonMechModule : PlatoonBaseClass
    {
        bool didAutoswitch;
        bool autoSwitchOnEntrenchAllowed;
        float autoSwitchDelay;

        void Start()
        {
            events.ModeChanged += ModeChangeHandler;
            events.ModeChangeStarted += ModeChangeStartedHandler;

            // Only player platoons auto-switch.
            autoSwitchOnEntrenchAllowed = platoon.isPlayerPlatoon;
        }


        protected override void PltRemovedHandler(PlatoonCore plt, PlatoonDeathEventData pded)
        {
            base.PltRemovedHandler(plt, pded);
            if (!IsEventApplicable(plt))
                return;

            events.ModeChangeStarted -= ModeChangeStartedHandler;
            events.ModeChanged -= ModeChangeHandler;
        }


        void Update()
        {
            // A company counts the dismounts of the whole company, through the leader module.
            int aliveBoidCount = platoon.isCompany ? platoon.leaderModule.coyBoidCount : platoon.dismounts.aliveBoidCount;

            // With no dismounts alive, the affect is removed and no automatic switch is
            // considered.
            if (aliveBoidCount == 0)
            {
                modifiers.DisableAffect(eAffectType.Affect_InfDismounted);
                return;
            }

            autoSwitchDelay = Mathf.Max(0f, autoSwitchDelay - Time.deltaTime);

            if (autoSwitchOnEntrenchAllowed && autoSwitchDelay == 0f && mode.currentMode == ePltMode.Standard && aliveBoidCount > 0 && platoon.trench.state == eTrenchState.Prepared)
            {
                mode.SwitchTo(ePltMode.Special);
                didAutoswitch = true;
                return;
            }

            // This only undoes switches that this module made itself, tracked by didAutoswitch.
            if (autoSwitchOnEntrenchAllowed && autoSwitchDelay == 0f && didAutoswitch && platoon.status.nonRotMoveStatus.isActive && aliveBoidCount > 0)
            {
                mode.SwitchTo(ePltMode.Standard);
                didAutoswitch = false;
                return;
            }
        }


        void ModeChangeStartedHandler(ePltMode newMode)
        {
            if (newMode == ePltMode.Special)
            {
                if (platoon.dismounts.aliveBoidCount > 0)
                    modifiers.EnableAffect(eAffectType.Affect_InfDismounted, Mathf.Infinity);
            }

            if (newMode == ePltMode.Standard)
            {
                didAutoswitch = false;
                // Starting a change to Standard forgets any earlier automatic switch and blocks
                // both automatic switches for 30 seconds.
                autoSwitchDelay = 30f;
            }
        }


        void ModeChangeHandler(ePltMode newMode)
        {
            if (newMode == ePltMode.Standard || newMode == ePltMode.Retreat)
                modifiers.DisableAffect(eAffectType.Affect_InfDismounted);
        }
    }
}
