/*
 * OpTimeLimit is inspector data: the stage window in which a phase countdown runs, the number of
 * phases, and the action to take when the countdown runs out. TimeLimitSaveState holds the runtime
 * state built from it. ProcessStage switches the limit on and off as stage IDs arrive, and
 * ProcessPhaseEnd counts down one phase while it is active. CheckTriggered reports the action once
 * when the count reaches zero, after which the state does nothing more. A caller checks
 * CheckTriggered after each phase end.
 */
using System;
using meldefen.Regiments.SaveStates;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    [Serializable]
    public class OpTimeLimit
    {
        public enum eActionType { EndOperation, FailOperation, NextStage, FailIfNoExit }

        [Range(0, 30)]
        public int activationStage;

        [Range(1, 30)]
        public int deactivationStage = 99;
        public int phases = 8;

        public eActionType elapsedAction = eActionType.FailOperation;
    }

    [Serializable]
    public class TimeLimitSaveState : SaveStateBase
    {
        public bool isActive;
        public bool isElapsed;
        public int activationStage;
        public int deactivationStage;
        public int phasesLeft;
        public OpTimeLimit.eActionType actionType;

        public TimeLimitSaveState(OpTimeLimit timeLimit)
        {
            activationStage = timeLimit.activationStage;
            deactivationStage = timeLimit.deactivationStage;
            // Counting starts at the configured phase count. isActive and isElapsed both start
            // false.
            phasesLeft = timeLimit.phases;
            actionType = timeLimit.elapsedAction;
        }

        public void ProcessStage(int stageID, out bool justActivated)
        {
            justActivated = false;
            // already did its thing
            if (isElapsed)
                return;

            // One call either activates or deactivates, never both. With activation 2 and
            // deactivation 5, stage 2 activates and stage 5 deactivates. After deactivation, a
            // later call with a stage at or past activationStage turns it on again.
            if (!isActive && stageID >= activationStage)
            {
                isActive = true;
                justActivated = true;
                return;
            } 
            
            if (isActive && stageID >= deactivationStage)
            {
                isActive = false;
                return;
            }
        }

        public void ProcessPhaseEnd()
        {
            if (!isActive || isElapsed)
                return;

            // The count is clamped at 0, so extra phase ends cannot make it negative.
            phasesLeft = Mathf.Max(0, phasesLeft - 1);
        }

        public void CheckTriggered(out bool isTriggered, out OpTimeLimit.eActionType elapsedAction)
        {
            isTriggered = false;
            // When nothing fires, FailOperation is only a default; callers must check isTriggered.
            elapsedAction = OpTimeLimit.eActionType.FailOperation;

            // Setting isElapsed makes this fire only once and freezes stage and phase processing
            // afterwards.
            if (!isElapsed && isActive && phasesLeft == 0)
            {
                isElapsed = true;
                isTriggered = true;
                elapsedAction = actionType;
            }
        }
    }
}
