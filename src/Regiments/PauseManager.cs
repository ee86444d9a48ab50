/*
 * Holds the scene's pause state and raises PauseStateChanged with the new paused and silent flags
 * on each change. Pause can save the prior state into a single backup that RollBack restores and
 * clears. Unpause and RollBack do nothing during deployment or at end of session.
 */
using System;

namespace meldefen.Regiments {
    public class PauseManager : SceneBehaviour {
        public bool isPaused { get; protected set; }
        public bool isSilent { get; protected set; }

        public event Action<bool, bool> PauseStateChanged;

        public static PauseManager active => ia.instance;
        static SceneSingletonAccessor<PauseManager> ia = new SceneSingletonAccessor<PauseManager>();

        BkpState bkpState;

        public void SwitchState() {
            // Pauses without a backup, so a later RollBack will not return to the state before
            // this toggle.
            if (isPaused)
                Unpause();
            else
                Pause(false, false);
        }

        public void Pause(bool silent = false, bool makeBkpState = true) {
            // Only the first backup is kept: from unpaused, Pause() saves (false,false), a
            // following Pause(true) keeps it, and RollBack returns to unpaused.
            if (bkpState == null && makeBkpState) {
                bkpState = new BkpState(isPaused, isSilent);
            }

            isPaused = true;
            isSilent = silent;

            PauseStateChanged?.Invoke(true, isSilent);
        }

        public void Unpause(bool silent = false) {
            if (InputStateController.active.isInDeployment
                || GameController.active.isEndOfSession) {
                return;
            }

            isPaused = false;
            isSilent = silent;

            PauseStateChanged?.Invoke(false, isSilent);
        }

        public void RollBack() {
            if (InputStateController.active.isInDeployment
                || GameController.active.isEndOfSession) {
                return;
            }

            // Without a backup, rolling back just unpauses and leaves isSilent as it was.
            if (bkpState == null) {
                isPaused = false;
                PauseStateChanged?.Invoke(false, false);
                return;
            }

            // backup restoration must precede event invocation
            isPaused = bkpState.wasPaused;
            isSilent = bkpState.wasSilent;

            // The field is cleared before raising the event, so a handler that pauses again can
            // save a fresh backup.
            var bkpStateRef = bkpState;
            bkpState = null;

            PauseStateChanged?.Invoke(bkpStateRef.wasPaused, bkpStateRef.wasSilent);
        }

        class BkpState {
            public bool wasPaused;
            public bool wasSilent;

            public BkpState(bool wasPaused, bool wasSilent) {
                this.wasPaused = wasPaused;
                this.wasSilent = wasSilent;
            }
        }
    }
}
