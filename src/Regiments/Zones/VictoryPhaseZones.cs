/*
 * Holds victory-point settings for a zone and runs a zone that follows the game's phase. It waits
 * until the warfare game mode reaches the activation phase, then stays Active until its point pool
 * is zero or less. Each of those changes is reported through StateChanged, and Depleted is final.
 */
namespace meldefen.Regiments.Zones {
    using System;

    using UnityEngine;
    using meldefen.Regiments.GameModes;
    using meldefen.Regiments.MissionScript;

    /// <summary>
    ///  Essentially a data-only container sitting with a zone.
    /// </summary>
    [Serializable]
    public class PhaseVPZoneData {
        public enum eGainType {
            Take,
            Hold
        }

        public int activationPhase;

        public eGainType gainType = eGainType.Hold;
        public int VPPool = 15;
        public int VPGainPerPhase = 5;

        public int decayPhase = 2;
        public int VPDecayPerPhase = 10;

        /// <summary>
        /// Hold pays VPGainPerPhase at each phase end; Take pays the whole VPPool.
        /// </summary>
        public int EndPhaseGain {
            get {
                if (gainType == eGainType.Hold) {
                    return VPGainPerPhase;
                } else {
                    return VPPool;
                }
            }
        }

        private bool IsTakeType {
            get => gainType == eGainType.Take;
        }

        /// <summary>
        /// Copies all six settings into a separate instance.
        /// </summary>
        public PhaseVPZoneData(PhaseVPZoneData otherData) {
            gainType = otherData.gainType;
            VPPool = otherData.VPPool;
            activationPhase = otherData.activationPhase;
            VPGainPerPhase = otherData.VPGainPerPhase;
            decayPhase = otherData.decayPhase;
            VPDecayPerPhase = otherData.VPDecayPerPhase;
        }

        public void Validate() {
            // A Hold zone keeps a pool of at least one phase's gain; for example, gain 5 with pool
            // 3 raises the pool to 5.
            if (!IsTakeType && VPGainPerPhase > VPPool) {
                VPPool = VPGainPerPhase;
            }
        }
    }

    public class PhaseVPZone : GameplayZoneBase {

        public enum eState {
            Inactive,
            Active,
            Depleted
        }

        public eState state;
        public PhaseVPZoneData vpData;

        public event Action<PhaseVPZone, eState> StateChanged;

        public void SetData(PhaseVPZoneData vpData, int phaseID) {
            this.vpData = vpData;
            // Example: activation phase 3 with current phase 2 starts Inactive, while phase 3 or
            // later starts Active. Setting this initial state does not raise StateChanged.
            state = (phaseID < vpData.activationPhase) ? eState.Inactive : eState.Active;
        }

        protected override void SceneUpdate() {
            UpdateState();
        }

        private void UpdateState() {
            if (state == eState.Depleted) { return; }
            if (vpData == null) { return; }

            switch (state) {
                case eState.Inactive:
                    // Polls the warfare game mode's current phase on each update; the cast assumes
                    // that mode is running.
                    var gmSetup = (GameController.active.gameMode as WarfareGameMode).gmSetup;
                    if (gmSetup.phaseID >= vpData.activationPhase) {
                        state = eState.Active;
                        StateChanged?.Invoke(this, state);
                    }
                    break;

                case eState.Active:
                    // A zero or negative pool ends the zone for good, since Depleted returns early
                    // above.
                    if (vpData.VPPool <= 0) {
                        state = eState.Depleted;
                        StateChanged?.Invoke(this, state);
                    }
                    break;
            }
        }
    }
}
