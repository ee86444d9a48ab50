/*
 * Tracks how long a platoon has stayed still and out of combat, and moves its trench state from
 * None to Hasty to Prepared as each state's time limit passes. Movement, or the global override,
 * drops it back to None. Update adds to timeWhileStatic each frame and runs a small state machine.
 * SetProtectionLevel is the one place that changes state: it resets the timer, swaps the position
 * modifiers, posts a floating message, and uses a coroutine to raise TrenchStateChanged once
 * deployment input ends. trenchFacing follows the platoon's rotation while in None and is fixed at
 * the moment a state is set. Helicopters stay in None.
 */
using System;
using meldefen.Regiments.Audio;
using UnityEngine;
using meldefen.Regiments.Platoons;
using System.Collections;

namespace meldefen.Regiments.Platoons
{
    public class PlatoonTrench : PlatoonBaseClass
    {
        /// <summary>
        /// Changed only through SetProtectionLevel, or forced to None each frame for helicopters.
        /// </summary>
        public eTrenchState state { get; private set; }

        /// <summary>
        /// Raised by DelayedTrenchStateChange, at least one frame after the state changes and never
        /// during deployment.
        /// </summary>
        public event Action<eTrenchState> TrenchStateChanged;

        /// <summary>
        /// Seconds a platoon must stay static in None before it reaches Hasty.
        /// </summary>
        public const float hastyTime = 10;
        /// <summary>
        /// Base seconds from Hasty to Prepared; GetCurrentTimeLimit scales it by 1.66 for platoons
        /// that are not mechanized.
        /// </summary>
        public const float preparedTime = 40;
        /// <summary>
        /// Follows the platoon rotation while in None; from then on it changes only when a state is
        /// set or the platoon teleports.
        /// </summary>
        public Quaternion trenchFacing;
        [NonSerialized]
        public bool isAlwaysEntrencheable;

        /// <summary>
        /// Seconds spent static toward the next state. It is reset on each state change, on
        /// movement and on negative cover, and it holds its value while in combat.
        /// </summary>
        float timeWhileStatic;

        /// <summary>
        /// Between 0 and 1
        /// </summary>
        public float relativeTimeToNextState
        {
            get
            {
                // For example, in None with a 10 s limit and 4 s static, this returns 0.4.
                // Prepared has a limit of 0, so it returns 0 rather than dividing by zero.
                float time = GetCurrentTimeLimit();
                if (time == 0) return 0;

                return Mathf.Clamp01(timeWhileStatic / time);
            }
        }

        public bool isEntrenching => timeWhileStatic > 0;

        protected override void Awake()
        {
            base.Awake();
            trenchFacing = Quaternion.identity;
        }

        void Start()
        {
            events.Teleported += TeleportedHandler;
        }

        void Update()
        {
            // Helicopters never entrench. Their facing follows the platoon every frame so anything
            // reading trenchFacing still gets a current value.
            if(parameters.isHelicopter)
            {
                state = eTrenchState.None;
                this.trenchFacing = platoon.rotation;
                return;
            }

            // The order of these branches matters. Moving or negative terrain cover always resets
            // the timer; combat only pauses it.
            if (status.movementStatus.isActive || mobility.terrainCover == eCover.Negative)
            {
                timeWhileStatic = 0;
            }
            else if (state == eTrenchState.Hasty && !IsEntrencheable())
            {
                timeWhileStatic = 0;
            }
            else if (!status.IsInCombat)
            {
                timeWhileStatic += Time.deltaTime;
            }

            // Runs after the accumulation step, so with the override on, no state's time limit is
            // ever passed.
            if(GLOBALOVERRIDES.NO_ENTRENCH)
            {
                timeWhileStatic = 0;
            }

            // trench states logic
            switch (state)
            {
                case eTrenchState.None:
                    
                    trenchFacing = platoon.rotation;

                    if (timeWhileStatic > GetCurrentTimeLimit())
                    {
                        SetProtectionLevel(eTrenchState.Hasty);
                    }

                    break;

                // Hasty drops only on movement or the override. Negative cover just resets the
                // timer, while Prepared below is also dropped on mobility.isNegCover.
                case eTrenchState.Hasty:

                    if (status.movementStatus.isActive || GLOBALOVERRIDES.NO_ENTRENCH)
                    {
                        SetProtectionLevel(eTrenchState.None);
                    }
                    else if (timeWhileStatic > GetCurrentTimeLimit() && IsEntrencheable())
                    {
                        SetProtectionLevel(eTrenchState.Prepared);
                    }

                    break;

                case eTrenchState.Prepared:

                    if (status.movementStatus.isActive || GLOBALOVERRIDES.NO_ENTRENCH || mobility.isNegCover)
                    {
                        SetProtectionLevel(eTrenchState.None);
                    }

                    break;
            }
        }

        /// <summary>
        /// True when the global override, the per-platoon isAlwaysEntrencheable flag, or a
        /// mechanized platoon allows it; otherwise false.
        /// </summary>
        private bool IsEntrencheable()
        {
            if (GLOBALOVERRIDES.EVERYONE_ENTRENCHES)
            {
                return true;
            }

            if(isAlwaysEntrencheable)
            {
                return true;
            }

            if (platoon.parameters.isMechanized)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Also accepts the current state, which still resets the timer and refacing. Passing
        /// silent suppresses only the floating message, not the modifiers or the event.
        /// </summary>
        public void SetProtectionLevel(eTrenchState state, bool silent=false)
        {
            if (parameters.isHelicopter) return;

            trenchFacing = platoon.rotation;
            this.state = state;
            this.timeWhileStatic = 0;

            // Both position affects are cleared first, so at most one of them is active after the
            // call and None leaves neither.
            modifiers.DisableAffect(eAffectType.Affect_HastyPosition);
            modifiers.DisableAffect(eAffectType.Affect_PreparedPosition);

            if (state == eTrenchState.Prepared)
            {
                modifiers.EnableAffect(eAffectType.Affect_PreparedPosition, Mathf.Infinity);

                if (!silent)
                {
                    PltStatusMessagesManager.active.AddMessage(platoon, eStatusMessageType.Neutral, "LS_FloatingMessage_PreparedDef", false);
                }
            }
            else if (state == eTrenchState.Hasty)
            {
                if (!silent)
                {
                    PltStatusMessagesManager.active.AddMessage(platoon, eStatusMessageType.Neutral, "LS_FloatingMessage_HastyDef", false);
                }
                
                modifiers.EnableAffect(eAffectType.Affect_HastyPosition, Mathf.Infinity);
            }

            // Cancels a notification still waiting from an earlier call, so listeners get only the
            // latest state.
            StopAllCoroutines();
            StartCoroutine(DelayedTrenchStateChange(state));
        }

        private void TeleportedHandler()
        {
            trenchFacing = platoon.rotation;
        }

        IEnumerator DelayedTrenchStateChange(eTrenchState state)
        {
            InputStateController inputState = InputStateController.active;
            // The controller is read once. The event is held back while deployment input is active
            // and then for one more frame.
            while (inputState.isInDeployment)
            {
                yield return null;
            }
            yield return null;

            TrenchStateChanged?.Invoke(state);
        }

        /// <summary>
        /// None needs 10 s (0.5 s with EVERYONE_ENTRENCHES). Hasty needs 40 s if mechanized,
        /// otherwise 1.66 × 40 = 66.4 s (for example, a platoon with isAlwaysEntrencheable).
        /// Prepared returns 0 because it has no next state.
        /// </summary>
        float GetCurrentTimeLimit()
        {
            switch (state)
            {
                case eTrenchState.None:
                    if (GLOBALOVERRIDES.EVERYONE_ENTRENCHES)
                    {
                        return 0.5f;
                    }
                    return hastyTime;

                case eTrenchState.Hasty:
                    if (GLOBALOVERRIDES.EVERYONE_ENTRENCHES)
                    {
                        return 0.5f;
                    }
                    return (platoon.parameters.isMechanized ? 1 : 1.66f) * preparedTime;

                default:
                    return 0;
            }
        }
    }
}
