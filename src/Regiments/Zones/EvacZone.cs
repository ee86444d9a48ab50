/*
 * Runs an evacuation point: once enabled, it waits for a transport platoon with an empty bank to
 * enter, then pins that platoon and moves the zone's point pool into its bank each frame. The run
 * ends when the pool runs out, the platoon leaves or the platoon retreats. Enemy attackers inside
 * the zone pause the transfer and burn the pool without banking it. Enable must follow Setup,
 * because it reloads the pool from the stored parameters, and Disabled or Drained zones do nothing
 * per frame. Drain ends every run, releases the platoon and raises either ZoneDrained or
 * ZoneAborted.
 */
namespace meldefen.Regiments.Zones {
    using System;
    using UnityEngine;

    using meldefen.Regiments.Platoons;
    using meldefen.Regiments.Platoons.Modules;
    using meldefen.Regiments.GameModes;

    public class EvacZone : GameplayZoneBase {
        /// <summary>
        /// Disabled and Drained are idle, Enabled waits for a transport, and Active banks points
        /// for the capping platoon. Enable accepts only Disabled or Drained, so a drained zone can
        /// run again.
        /// </summary>
        public enum eCapZoneState {
            Disabled,
            Enabled,
            Active,
            Drained
        }
        public eCapZoneState state {
            get; protected set;
        } = eCapZoneState.Disabled;

        /// <summary>
        /// Bank paired with cappingPlt, taken from the transport manager's banks list at the same
        /// index as the platoon; DrainUpdate credits it.
        /// </summary>
        private PlatoonVPBankModule bank = null;

        public float pointsRemaining {
            get; protected set;
        } = 0f;

        /// <summary>
        /// Both presence flags are cleared at the start of every SceneUpdate, so they describe only
        /// the current frame.
        /// </summary>
        public bool isTransportPresent {
            get; protected set;
        }
        public bool isEnemyPresent {
            get; protected set;
        }

        private MobDefParameters parameters = null;

        public event Action<EvacZone> ZoneActivated;
        public event Action<EvacZone> ZoneDrained;
        public event Action<EvacZone> ZonePillaged;
        /// <summary>
        /// The two bools say whether a capping platoon was held when the zone ended and whether
        /// attackers were inside at that moment.
        /// </summary>
        public event Action<EvacZone, bool, bool> ZoneAborted;

        public PlatoonCore cappingPlt {
            get; protected set;
        } = null;

        /// <summary>
        /// Called by the factory right after the component is added; it stores the parameters that
        /// Enable and both per-frame drains read.
        /// </summary>
        public void Setup(MobDefParameters parameters) {
            state = eCapZoneState.Disabled;
            this.parameters = parameters;
            pointsRemaining = parameters.zonePointCount;
        }

        protected override void SceneUpdate() {
            isTransportPresent = false;
            isEnemyPresent = false;

            switch (state) {
                case eCapZoneState.Enabled:
                    // Arrival and activation happen in the same frame, so enemies are only checked
                    // on frames with no arriving transport.
                    if (IsTransportArrived(out var plt, out var bank)) {
                        isTransportPresent = true;
                        Activate(plt, bank);
                    } else {
                        // With no transport, attackers can still wear the pool down; if it reaches
                        // zero, Drain still counts those attackers, so the run ends as an abort.
                        if (AreEnemiesPresent()) {
                            isEnemyPresent = true;
                            DecapUpdate();
                        }

                        if (IsDrained()) { Drain(); }
                    }
                    break;

                case eCapZoneState.Active:
                    // Ending conditions: the capping platoon left the zone, the pool is empty, or
                    // the platoon is retreating.
                    if (!IsTransportPresent() || IsDrained() || cappingPlt.isRetreating) {
                        isTransportPresent = true;
                        Drain();
                    } else {
                        // Any qualifying attacker stops banking for this frame while the pool
                        // keeps shrinking at the same rate, so the transport loses those points.
                        if (AreEnemiesPresent()) {
                            isEnemyPresent = true;
                            DecapUpdate();
                        }
                        if (IsTransportPresent()) {
                            isTransportPresent = true;
                            if (!isEnemyPresent) {
                                DrainUpdate(this.bank);
                            }
                        }
                    }
                    break;
            }
        }

        private bool IsTransportArrived(out PlatoonCore plt, out PlatoonVPBankModule bank) {
            plt = null;
            bank = null;

            var transportMgr = MobDefTransportManager.active;
            // transportPlts and banks are walked in parallel by index, so both lists must keep the
            // same length and order.
            for (int i = 0; i < transportMgr.transportPlts.Count; i++) {
                plt = transportMgr.transportPlts[i];
                bank = transportMgr.banks[i];

                if (core.queries.IsInside(plt.GetPosition())) {
                    // Only a transport whose bank is exactly empty can claim the zone; a loaded
                    // one is passed over and the loop continues.
                    if (bank.bankedVPs == 0f) { return true; }
                }
            }

            return false;
        }

        private bool IsTransportPresent() {
            return NullChecks.IsNotNull(cappingPlt) && core.queries.IsInside(cappingPlt.GetPosition());
        }

        private bool AreEnemiesPresent() {
            // The cast assumes the MobDef game mode is running; the attacker side comes from its
            // setup.
            var gmSetup = (GameController.active.gameMode as MobDefGameMode).gmSetup;

            return core.pltLister.platoons.Exists(
                p => p.side == gmSetup.attacker && !p.parameters.isHelicopter && !p.disableCapPoints && !p.isRetreating
            );
        }

        private bool IsDrained() {
            return pointsRemaining <= 0f;
        }

        private void DrainUpdate(PlatoonVPBankModule bank) {
            // Each frame moves speed times frame time, capped by what is left, so the pool ends at
            // exactly zero. Example: speed 10 and a 0.02 s frame give 0.2, but with 0.15 left only
            // 0.15 moves.
            var dx = Mathf.Min(parameters.zoneDrainSpeed * Time.deltaTime, pointsRemaining);

            bank.AddPoints(dx);
            pointsRemaining -= dx;
        }

        private void DecapUpdate() {
            // Same step as DrainUpdate, but the points are discarded instead of banked.
            var dx = Mathf.Min(parameters.zoneDrainSpeed * Time.deltaTime, pointsRemaining);

            pointsRemaining -= dx;

            if (!enemyNotificationIssued) {
                ZonePillaged?.Invoke(this);
                enemyNotificationIssued = true;
            }
        }
        /// <summary>
        /// Makes ZonePillaged fire only once per enabled run; Enable resets it.
        /// </summary>
        private bool enemyNotificationIssued = false;

        public void Enable() {
            if (state != eCapZoneState.Disabled && state != eCapZoneState.Drained) {
                throw new UnityException("CapZone Error: Trying to enable a non-disabled zone");
            }

            state = eCapZoneState.Enabled;
            // Reloading the pool lets a Drained zone start again from full.
            pointsRemaining = parameters.zonePointCount;
            core.SetActive(true);
            enemyNotificationIssued = false;
        }

        private void Activate(PlatoonCore cappingPlt, PlatoonVPBankModule bank) {
            if (state != eCapZoneState.Enabled) {
                throw new UnityException("CapZone Error: Trying to activate a non-idle zone");
            }

            this.cappingPlt = cappingPlt;
            // Infinite durations keep the buff and the immobilization in place until Drain removes
            // them.
            cappingPlt.AddAffect(eAffectType.Affect_MobDef_Transport_Buff, float.PositiveInfinity);
            cappingPlt.AddAffect(eAffectType.Affect_Immobilization, float.PositiveInfinity);
            this.bank = bank;

            state = eCapZoneState.Active;

            ZoneActivated?.Invoke(this);
        }

        private void Drain() {
            if (state != eCapZoneState.Active && state != eCapZoneState.Enabled) throw new UnityException("CapZone Error: Trying to deactivate a non-active zone");

            // Enemy presence is sampled before anything is reset and decides between completion
            // and abort.
            var enemiesPresent = AreEnemiesPresent();
            var pltPresent = NullChecks.IsNotNull(cappingPlt);

            if (pltPresent) {
                cappingPlt.RemoveAffect(eAffectType.Affect_MobDef_Transport_Buff);
                cappingPlt.RemoveAffect(eAffectType.Affect_Immobilization);
            }
            cappingPlt = null;

            state = eCapZoneState.Drained;

            // The evac is complete only when the pool reached zero with no attackers inside. A
            // platoon that left or retreated early, or attackers emptying the pool, gives an
            // abort.
            var evacComplete = pointsRemaining <= 0f && !enemiesPresent;

            pointsRemaining = 0f;
            core.SetActive(false);

            if (evacComplete) {
                ZoneDrained?.Invoke(this);
            } else {
                ZoneAborted?.Invoke(
                    this,
                    pltPresent,
                    enemiesPresent
                );
            }
        }

        /// <summary>
        /// Draws text directly on capzone objects without the need for prefabs
        /// </summary>
        private void OnDrawGizmos() {
            GizmoText.DrawText(
                $"State: {state.ToString()}",
                core.position,
                Color.yellow,
                12,
                64f);
            GizmoText.DrawText(
                $"Pts: {(pointsRemaining).ToString()}",
                core.position,
                Color.yellow,
                12,
                50f);
        }
    }
}
