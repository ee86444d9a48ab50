/*
 * Decides how a finished Warfare session ends and applies that result to the campaign state. Init
 * subscribes to blue VP gains for the phase report, and OnSessionEnd removes that subscription
 * before doing anything else. When the session ends properly, OnSessionEnd settles zone captures
 * and VP zones by the phase end already held, and OnSessionUnloading then runs ProcessEnding.
 * ProcessEnding can replace that result because of VP depletion, lost spawns, running out of
 * stages or triggered time limits. OnSessionUnloading then dispatches the final result to
 * AdvancePhase, AdvanceStage or FinalizeOperation. All three paths end in a save through
 * WarfareSaveManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Localization;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.MissionScript;
using meldefen.Regiments.Navigation;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Platoons.Modules;
using meldefen.Regiments.SaveStates;
using meldefen.Regiments.Zones;
using MoreLinq;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class WarfarePostPhaseHandler : PostPhaseHandlerBase
    {
        WarfareParameters parameters;
        WarfareGameModeSetup gmSetup;

        WarfareInitNexus nexus;
        WarfareGMZoneManager gmZoneMan;

        /// <summary>
        /// Must run before the session ends, since it sets the setup, the zone manager and a fresh
        /// point report that every later step reads or fills.
        /// </summary>
        public void Init(WarfareParameters parameters, WarfareInitNexus nexus)
        {
            this.parameters = parameters;
            this.gmSetup = nexus.gmSetup;
            this.nexus = nexus;
            pointReport = new PostPhasePointReport();
            this.gmZoneMan = nexus.zoneManager;

            VPBank.active.VPsAdded += VPsAddedHandler;
        }

        public void OnSessionEnd(eSessionEndType endType)
        {
            // Unsubscribes before the end-type check, so VP tracking stops even when the session
            // does not finish properly.
            VPBank.active.VPsAdded -= VPsAddedHandler;

            if (endType != eSessionEndType.ProperFinish)
                return;

            FinalizeZoneCaptures(gmZoneMan.allNodeZones);

            // Switches on the phase end held before ProcessEnding runs, not on the result that
            // OnSessionUnloading later settles on; any value not listed throws.
            switch (phaseEnd)
            {
                case ePhaseEndResult.PhaseEnd:
                    ProcessVPZones(gmZoneMan.vpZones, gmSetup.phaseID);
                    break;
                case ePhaseEndResult.StageEnd_TotalControl:
                    FinalizeVPZones(gmZoneMan.vpZones, true);
                    break;
                case ePhaseEndResult.StageEnd:
                    FinalizeVPZones(gmZoneMan.vpZones, false);
                    break;
                case ePhaseEndResult.OperationEnd:
                case ePhaseEndResult.OperationEnd_ForceLose:
                    break;
                default:
                    throw new ArgumentException();
            }
        }

        public void OnSessionUnloading(eSessionEndType sessionEnd, out ePhaseEndResult actualPhaseEnd, out string phaseEndHint)
        {
            // Both out values get defaults first, so a session that does not finish properly
            // leaves with the unchanged phase end and an empty hint.
            actualPhaseEnd = phaseEnd; phaseEndHint = "";
            if (sessionEnd != eSessionEndType.ProperFinish)
                return;

            ProcessEnding(out actualPhaseEnd, out phaseEndHint);

            switch (actualPhaseEnd)
            {
                case ePhaseEndResult.PhaseEnd:
                    // Passes the current stage ID, so a plain phase end stays on the same stage
                    // while the phase ID advances.
                    AdvancePhase(gmSetup.stageID);
                    break;
                case ePhaseEndResult.StageEnd_TotalControl:
                    AdvanceStage(gmSetup.stageID + 1, true);
                    break;
                case ePhaseEndResult.StageEnd:
                    AdvanceStage(gmSetup.stageID + 1, false);
                    break;
                case ePhaseEndResult.OperationEnd:
                    FinalizeOperation(false);
                    break;
                case ePhaseEndResult.OperationEnd_ForceLose:
                    FinalizeOperation(true);
                    break;
            }
        }

        /// <summary>
        /// Checks run in priority order and the first match wins: a VP check ends the stage, or the
        /// operation on the last stage; then losing every blue spawn forces defeat; then a stage
        /// end with no stage left becomes an operation end. Time limits are then stepped and can
        /// override any result that is not an operation end.
        /// </summary>
        protected void ProcessEnding(out ePhaseEndResult actualPhaseEnd, out string endHint)
        {
            actualPhaseEnd = phaseEnd;
            endHint = "";

            int curStageID = gmSetup.stageID;
            int nextStageID = gmSetup.stageID + 1;
            int curPhaseID = gmSetup.phaseID;

            if (WarfareUtils.DoVPCheck(gmSetup))
            {
                actualPhaseEnd = IsLastStage() ? ePhaseEndResult.OperationEnd : ePhaseEndResult.StageEnd;
                endHint = "LS_WFPhaseEndHint_VPDepleted";
            }
            else if (AreNoSpawnsRemaining())
            {
                actualPhaseEnd = ePhaseEndResult.OperationEnd_ForceLose;
                endHint = "LS_WFPhaseEndHint_SpawnsLost";
            }
            else if ((phaseEnd == ePhaseEndResult.StageEnd || phaseEnd == ePhaseEndResult.StageEnd_TotalControl)
                     && nextStageID >= gmSetup.campDesc.stages.Count)
            {
                actualPhaseEnd = ePhaseEndResult.OperationEnd;
                endHint = "LS_WFPhaseEndHint_LastStage";
            }

            // Time-limit saves are told the stage they will be in after this end, so a stage end
            // steps them to stageID + 1; a save that reports its stage as not yet passed also
            // counts one more phase.
            int stageIDInc = (actualPhaseEnd == ePhaseEndResult.StageEnd || actualPhaseEnd == ePhaseEndResult.StageEnd_TotalControl) ? gmSetup.stageID + 1 : gmSetup.stageID;

            foreach (var ts in gmSetup.phaseSave.timeLimitSaves)
            {
                ts.ProcessStage(stageIDInc, out bool stageWasPassed);
                if (!stageWasPassed)
                    ts.ProcessPhaseEnd();
            }

            if(actualPhaseEnd != ePhaseEndResult.OperationEnd && actualPhaseEnd != ePhaseEndResult.OperationEnd_ForceLose)
            {
                // Only node zones carrying an ExitZone component count as exits; zones without one
                // yield null and are removed next.
                List<ExitZone> exits = nexus.zoneManager.allNodeZones.Select(n => n.GetComponent<ExitZone>()).ToList();
                exits.RemoveAll(e => e == null);

                // Passing the VP check also counts as holding an exit for the FailIfNoExit action.
                bool hasControlledAnExit = WarfareUtils.DoVPCheck(gmSetup) || exits.Exists(e => e.core.allegiance.BelongsTo(GameQueries.activePlayer.side));
                // Every triggered limit is applied in list order, so a later triggered save
                // overwrites the result and hint set by an earlier one.
                foreach (var ts in gmSetup.phaseSave.timeLimitSaves)
                {
                    ts.CheckTriggered(out bool triggered, out OpTimeLimit.eActionType action);
                    if (triggered)
                    {
                        switch (action)
                        {
                            case OpTimeLimit.eActionType.EndOperation:
                                actualPhaseEnd = ePhaseEndResult.OperationEnd;
                                endHint = "LS_WFPhaseEndHint_LastPhase";
                                break;
                            case OpTimeLimit.eActionType.FailOperation:
                                actualPhaseEnd = ePhaseEndResult.OperationEnd_ForceLose;
                                endHint = "LS_WFPhaseEndHint_FailOp";
                                break;
                            case OpTimeLimit.eActionType.FailIfNoExit:
                                actualPhaseEnd = hasControlledAnExit ? ePhaseEndResult.StageEnd : ePhaseEndResult.OperationEnd_ForceLose;
                                endHint = "LS_WFPhaseEndHint_LastPhase";
                                break;
                            case OpTimeLimit.eActionType.NextStage:
                                // A NextStage trigger never downgrades a total-control stage end
                                // to a plain stage end.
                                if (actualPhaseEnd != ePhaseEndResult.StageEnd_TotalControl)
                                {
                                    actualPhaseEnd = ePhaseEndResult.StageEnd;
                                    endHint = "LS_WFPhaseEndHint_LastPhase";
                                }
                                break;
                        }
                    }
                }
            }
        }

        #region Phase End Handling

        void VPsAddedHandler(eSides side, float vpVal)
        {
            // Only blue gains are counted, each rounded on its own by Mathf.RoundToInt, which
            // rounds halves to even: 2.5 adds 2 and 3.5 adds 4.
            if (side == eSides.Blue)
                pointReport.VPGained += Mathf.RoundToInt(vpVal);
        }

        protected void FinalizeOperation(bool forceLose)
        {
            RemoveRetreaters();
            ProcessPlatoons();

            var opResult = GetOperationResult(forceLose);
            Debug.Log($"WFPB: Finalizing Operation, Slot: {gmSetup.saveSlotToUse} - {opResult}");
            WarfareSaveManager.active.FinalizeWFState(gmSetup.saveSlotToUse, opResult);
        }

        protected eOpResult GetOperationResult(bool forceLose)
        {
            // A forced loss is always Defeat, whatever VPs are banked.
            if (forceLose)
                return eOpResult.Defeat;

            var vp = VPBank.active.BlueVPs;

            // The thresholds use strict less-than, so a total exactly equal to a threshold reaches
            // that tier. With thresholds of 100, 200 and 300, a total of 250 gives Major and a
            // total of 300 gives Total.
            if (vp < gmSetup.campDesc.VP_MinorVictory)
                return eOpResult.Defeat;

            if (vp < gmSetup.campDesc.VP_MajorVictory)
                return eOpResult.Minor;

            if (vp < gmSetup.campDesc.VP_TotalVictory)
                return eOpResult.Major;

            return eOpResult.Total;
        }

        protected void CommonProcessing()
        {
            RemoveRetreaters();
            ProcessOPZones(gmZoneMan.opZones);
            ProcessOPGainForKills(WarfareExtraGainsManager.active.totalOPKillGain);
        }

        /// <summary>
        /// Unlike AdvancePhase, this path neither processes platoons nor removes wrecks; instead it
        /// refunds platoon sites and pays the stage completion bonus.
        /// </summary>
        protected void AdvanceStage(int nextStageID, bool isTotalControl)
        {
            CommonProcessing();
            RefundPltSites(gmSetup.phaseID);

            pointReport.wasStageDone = true;
            // Indexes the bonus table by the difficulty enum's integer value, so the table needs
            // an entry for every difficulty in use.
            pointReport.CompletionBonus = gmSetup.stageDesc.OPsForCompletion[(int)gmSetup.difficulty];
            GameQueries.activePlayer.operationPoints.Add(pointReport.CompletionBonus);

            int nextPhaseID = gmSetup.phaseID + 1;

            Debug.Log($"WFPB: Advancing Stage, Slot: {gmSetup.saveSlotToUse}. PhaseID {nextPhaseID}. StageID: {nextStageID}. IsTotalControl: {isTotalControl}");
            SaveState(nextPhaseID, nextStageID, isTotalControl);
        }

        protected void AdvancePhase(int nextStageID)
        {
            CommonProcessing();
            ProcessPlatoons();
            RemoveWrecks();
            int nextPhaseID = gmSetup.phaseID + 1;

            Debug.Log($"WFPB: Advancing Phase, Slot: {gmSetup.saveSlotToUse}. PhaseID {nextPhaseID}. StageID: {nextStageID}");
            SaveState(nextPhaseID, nextStageID, false);
        }

        protected void SaveState(int nextPhaseID, int nextStageID, bool isTotalControl)
        {
            // The point report goes to the op log before the state is saved, so the saved state
            // already includes this phase's report.
            OpLogManager.active.AddPhaseRepLog(pointReport);
            WarfareSaveManager.active.SaveWFState(gmSetup.saveSlotToUse, nextPhaseID, nextStageID, gmSetup.overwritePhaseInCampSave, isTotalControl);
        }

        protected void ProcessPlatoons()
        {
            // Walks the platoons of every commander, flattened into one list.
            foreach (var plt in GameQueries.commanders.Select(cmdr => cmdr.subordinatePlatoons).ToFlatList())
            {
                if (!plt.isPlayerPlatoon)
                {
                    List<NodeZone> alliedZones = WarfareGMZoneManager.active.allNodeZones.Where(z => z.currentSide == plt.side).ToList();
                    List<NodeZone> enemyZones = WarfareGMZoneManager.active.allNodeZones.Where(z => z.currentSide == plt.side.GetOppositeSide()).ToList();

                    // An AI platoon whose side holds no node zone is removed; one whose enemy
                    // holds no zone is left where it is.
                    if (alliedZones.Count == 0)
                        plt.Remove(isServiceRemoval: true);
                    else if (enemyZones.Count != 0)
                    {
                        Vector3 pltPos = plt.GetPosition();
                        var nearestAllZone = alliedZones.MinBy(z => z.core.queries.GetDistanceTo(pltPos));
                        var nearestEnyZone = enemyZones.MinBy(z => z.core.queries.GetDistanceTo(pltPos));
                        float distFromAllZone = nearestAllZone.core.queries.GetDistanceTo(pltPos);
                        float distFromEnyZone = nearestEnyZone.core.queries.GetDistanceTo(pltPos);
                        // The distance to the nearest allied zone sets a pullback fraction through
                        // zonePullbackFromRange; only a fraction above 0 together with an enemy
                        // zone closer than 1000 units moves the platoon.
                        float pullbackPercent = gmSetup.campDesc.zonePullbackFromRange.InverseLerp(distFromAllZone);
                        // is a pulled back percent > 0 and enemy zone is within 1km?
                        if (pullbackPercent > 0 && distFromEnyZone < 1000f)
                        {
                            float pullbackDist = gmSetup.campDesc.zonePullbackToRange.Lerp(pullbackPercent);
                            // MoveTowards never passes the platoon itself. With the allied zone at
                            // the origin, the platoon 800 units away and pullbackDist at 300, the
                            // target is 300 units from the zone on the line toward the platoon.
                            Vector3 teleportPos = Vector3.MoveTowards(nearestAllZone.core.position, pltPos, pullbackDist);
                            // The target is snapped to the nav mesh within 150 units; if that
                            // fails, a random point inside the allied zone is used instead.
                            if (!UNavMeshManager.active.TryGetPosition(teleportPos, out teleportPos, 150f, eNavQueryType.PreferOpen))
                                teleportPos = nearestAllZone.core.queries.GetRandomPointInsideZone();

                            plt.Teleport(teleportPos);
                        }
                    }
                }

                if (plt.isPlayerPlatoon)
                {
                    // Player platoons get a full refit only when the campaign allows it, otherwise
                    // a third; heavy artillery gets no ammo back at all.
                    float restoreModifier = gmSetup.campDesc.fullPostPhaseRefit ? 1f : 0.33f;
                    plt.ammo.RestoreAmmo01(plt.parameters.isHeavyArtillery ? 0f : restoreModifier);
                    plt.health.RestoreHealth01(restoreModifier, gmSetup.campDesc.allowPostPhaseRespawn);
                }

                if (plt.parameters.isSupply && plt.isPlayerPlatoon)
                {
                    // Supply platoons get twice their per-unit supply points added to the global
                    // pool.
                    plt.GetComponentInChildren<PlatoonSupplyModule>().GetGlobalSupplyPoints(plt.parameters.supplyPointsPerUnit * 2f);
                }
            }
        }

        bool AreNoSpawnsRemaining()
        {
            // List.TrueForAll returns true on an empty list, so a stage with no blue spawn nodes
            // counts as having no spawns left and forces defeat.
            if (WarfareGMZoneManager.active.blueSpawnNodes.TrueForAll(o => !o.node.core.allegiance.BelongsTo(eSides.Blue)))
                return true;

            return false;
        }


        #endregion

        protected bool IsLastStage()
        {
            // Stage IDs are zero-based, so the last stage is at Count - 1.
            return gmSetup.stageID == gmSetup.campDesc.stages.Count - 1;
        }

    }
}
