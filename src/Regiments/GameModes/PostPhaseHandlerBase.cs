/*
 * Base for end-of-phase processing. Subclasses call these steps to remove retreating platoons,
 * refund platoon sites, thin out wrecks, settle half-finished captures and pay out or decay
 * victory-point and operation-point pools. The VP and OP steps add their results into the shared
 * pointReport, which subclasses must assign before calling them. Player gains go to the Blue side
 * in VPBank or to the active player's operation points.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Zones;

namespace meldefen.Regiments.GameModes
{
    public abstract class PostPhaseHandlerBase : MonoBehaviour 
    {
        public ePhaseEndResult phaseEnd;
        protected PostPhasePointReport pointReport;

        /// <summary>
        /// Counts only Blue VPs, rounding the float. Mathf.RoundToInt sends halves to the even
        /// integer, so 2.5 adds 2.
        /// </summary>
        private void VPsAddedHandler(eSides side, float vpVal)
        {
            if (side == eSides.Blue)
                pointReport.VPGained += Mathf.RoundToInt(vpVal);
        }

        /// <summary>
        /// Flattens the platoons of every commander into one list, then removes each one flagged as
        /// retreating.
        /// </summary>
        protected virtual void RemoveRetreaters()
        {
            var platoons = GameQueries.commanders.Select(cmdr => cmdr.subordinatePlatoons).ToFlatList();

            foreach (var platoon in platoons)
            {
                if (platoon.isRetreating)
                    platoon.Remove(false);
            }
        }

        /// <summary>
        /// An operation log entry for a Blue EP gain is written only when the refund is positive.
        /// </summary>
        protected virtual void RefundPltSites(int phaseID)
        {
            int epRefund = PltSiteManager.active.Refund();

            if (epRefund > 0)
            {
                OpLogManager.active.AddCurrencyLog(
                    new string[] { "LS_OpLog_EPRefund" }, phaseID, eSides.Blue,
                    CurrencyOpLog.eEventType.Gain, CurrencyOpLog.eCurrency.EP, epRefund);
            }
        }

        /// <summary>
        /// Each wreck is dropped independently. About one in five unitWrecks and one in ten
        /// heloWrecks and airUnitWrecks go per call.
        /// </summary>
        protected virtual void RemoveWrecks()
        {
            WreckManager.active.unitWrecks.RemoveAll(w => Random.value < 0.2f);
            WreckManager.active.heloWrecks.RemoveAll(w => Random.value < 0.1f);
            WreckManager.active.airUnitWrecks.RemoveAll(w => Random.value < 0.1f);
        }

        /// <summary>
        /// A zone still Capturing goes to its dominant side, and one Decapturing is set to White.
        /// Zones in any other state keep their owner.
        /// </summary>
        protected virtual void FinalizeZoneCaptures(List<NodeZone> nodes)
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                var node = nodes[i];

                if (node.state == CapturableZone.eFlagStates.Capturing)
                    node.ForceSetOwnership(node.dominantSide);
                else if (node.state == CapturableZone.eFlagStates.Decapturing)
                    node.ForceSetOwnership(eSides.White);
            }
        }

        /// <summary>
        /// An Active zone held by the active player's side pays its whole remaining pool to Blue,
        /// but only when giveToPlayer is true.
        /// </summary>
        protected virtual void FinalizeVPZones(List<PhaseVPZone> vpZones, bool giveToPlayer)
        {
            for (int i = 0; i < vpZones.Count; i++)
            {
                var zone = vpZones[i];
                var data = zone.vpData;

                if (zone.state == PhaseVPZone.eState.Active &&
                    giveToPlayer &&
                    zone.core.allegiance.BelongsTo(GameQueries.activePlayer.side))
                {
                    VPBank.active.AddPoints(eSides.Blue, data.VPPool);
                    pointReport.VPGained += data.VPPool;
                }

                // The pool is zeroed for every zone, including inactive and unpaid ones, so no VPs
                // remain after this call.
                data.VPPool = 0;
            }
        }

        protected virtual void ProcessVPZones(List<PhaseVPZone> vpZones, int phaseID)
        {
            for (int i = 0; i < vpZones.Count; i++)
            {
                var zone = vpZones[i];
                var data = zone.vpData;

                if (zone.state == PhaseVPZone.eState.Active)
                {
                    if (zone.core.allegiance.BelongsTo(GameQueries.activePlayer.side))
                    {
                        // Payout is capped by the pool. With EndPhaseGain 50 and VPPool 30, 30
                        // goes to Blue and the pool drops to 0, and a negative gain clamps to 0.
                        int toRefund = Mathf.Clamp(data.EndPhaseGain, 0, data.VPPool);
                        VPBank.active.AddPoints(eSides.Blue, toRefund);
                        data.VPPool -= toRefund;

                        if (toRefund > 0)
                            pointReport.VPGained += toRefund;
                    }
                    else if (data.decayPhase >= phaseID)
                    {
                        // Decay is capped the same way, so VPDecayPerPhase 20 on a pool of 15
                        // removes 15.
                        int toDecay = Mathf.Clamp(data.VPDecayPerPhase, 0, data.VPPool);
                        data.VPPool -= toDecay;

                        if (toDecay != 0)
                            pointReport.VPDecayed += toDecay;
                    }

                    // VPLeft sums what remains in every Active zone, whoever holds it.
                    pointReport.VPLeft += data.VPPool;
                }
            }
        }

        /// <summary>
        /// Same payout rule as ProcessVPZones, but into the active player's operation points, with
        /// no decay branch and no override.
        /// </summary>
        protected void ProcessOPZones(List<PhaseOPZone> opZones)
        {
            for (int i = 0; i < opZones.Count; i++)
            {
                var zone = opZones[i];
                var data = zone.opData;

                if (zone.state == PhaseOPZone.eState.Active)
                {
                    if (zone.core.allegiance.BelongsTo(GameQueries.activePlayer.side))
                    {
                        int toRefund = Mathf.Clamp(data.EndPhaseGain, 0, data.OPPool);
                        GameQueries.activePlayer.operationPoints.Add(toRefund);
                        data.OPPool -= toRefund;

                        if (toRefund > 0)
                            pointReport.OPGained += toRefund;
                    }

                    pointReport.OPLeft += data.OPPool;
                }
            }
        }

        protected virtual void ProcessOPGainForKills(float totalOpKillGains)
        {
            // Floors the total, so 2.9 grants 2 and anything below 1 grants nothing.
            int total = Mathf.FloorToInt(totalOpKillGains);

            if (total >= 1)
            {
                GameQueries.activePlayer.operationPoints.Add(total);
                pointReport.DestructionBonus += total;
            }
        }
    }
}
