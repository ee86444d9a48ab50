/*
 * Holds operation-point settings for a zone and tracks whether its pool is active or used up.
 * PhaseOPZone only reads the pool; it turns Depleted once the pool is zero or less, and that state
 * is final.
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
    public class PhaseOPZoneData {
        public enum eGainType {
            Take,
            Hold
        }
        public eGainType gainType = eGainType.Hold;
        public int OPPool = 15;

        public int OPGainPerPhase = 5;

        /// <summary>
        /// Hold zones pay the per-phase gain at each phase end; Take zones pay the whole pool.
        /// </summary>
        public int EndPhaseGain {
            get {
                if (gainType == eGainType.Hold) {
                    return OPGainPerPhase;
                } else {
                    return OPPool;
                }
            }
        }

        private bool IsTakeType {
            get => gainType == eGainType.Take;
        }

        /// <summary>
        /// Copies the values, so the new data can change without touching the source.
        /// </summary>
        public PhaseOPZoneData(PhaseOPZoneData otherData) {
            gainType = otherData.gainType;
            OPPool = otherData.OPPool;
            OPGainPerPhase = otherData.OPGainPerPhase;
        }

        public void Validate() {
            // A Hold zone needs a pool of at least one phase's gain: gain 20 with pool 15 raises
            // the pool to 20. Take zones are left alone.
            if (!IsTakeType && OPGainPerPhase > OPPool) {
                OPPool = OPGainPerPhase;
            }
        }
    }

    public class PhaseOPZone : GameplayZoneBase {

        public enum eState {
            Inactive,
            Active,
            Depleted
        }

        public eState state;
        public PhaseOPZoneData opData;

        public void SetData(PhaseOPZoneData opData) {
            this.opData = opData;
            // Activates straight away; nothing here moves a zone out of Inactive.
            state = eState.Active;
        }

        protected override void SceneUpdate() {
            UpdateState();
        }

        private void UpdateState() {
            if (state == eState.Depleted) { return; }
            if (opData == null) { return; }
            switch (state) {
                case eState.Inactive:
                    break;

                case eState.Active:
                    // The pool shared through opData is checked on each update; zero or negative
                    // ends the zone.
                    if (opData.OPPool <= 0) {
                        state = eState.Depleted;
                    }
                    break;
            }
        }
    }
}
