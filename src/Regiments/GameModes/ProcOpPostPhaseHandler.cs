/*
 * Works out how a finished session of the procedural operation mode really ends, then does the
 * matching bookkeeping and writes the save slot. Init caches the setup, nexus and zone manager,
 * starts a new point report and subscribes to VP gains. OnSessionEnd unsubscribes and, only on a
 * proper finish, settles zone captures and VP zones for the phaseEnd the session requested.
 * OnSessionUnloading asks ProcessEnding for the actual result, which can be overridden by VP
 * depletion, lost spawns, the last stage or time limits. It then advances a phase, advances a
 * stage or finalizes the operation, and the point report gathers data across these calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Mapping.GPPoints;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Navigation;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Platoons.Damage;
using meldefen.Regiments.Platoons.Modules;
using meldefen.Regiments.SaveStates;
using meldefen.Regiments.Zones;
using MoreLinq;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace meldefen.Regiments.GameModes
{
    public class ProcOpPostPhaseHandler : PostPhaseHandlerBase
    {
        ProcOpParameters parameters;
        ProcOpGameModeSetup gmSetup;
        ProcOpInitNexus nexus;
        ProcOpGMZoneManager gmZoneMan;

        /// <summary>
        /// Must run before either session callback, because it fills every field they read. The
        /// handler it subscribes is removed again in OnSessionEnd.
        /// </summary>
        public void Init(ProcOpParameters parameters, ProcOpInitNexus nexus)
        {
            this.parameters = parameters;
            this.gmSetup = nexus.gmSetup;
            this.nexus = nexus;
            pointReport = new PostPhasePointReport();

            gmZoneMan = nexus.zoneManager;

            // The subscription is always made. OnSessionEnd removes it before it looks at the end
            // type, so the handler leaves the shared VPBank even when a session is aborted.
            VPBank.active.VPsAdded += VPsAddedHandler;
        }


        public void OnSessionEnd(eSessionEndType endType)
        {

            VPBank.active.VPsAdded -= VPsAddedHandler;


            // Any end other than a proper finish skips all zone and VP settlement.
            if (endType != eSessionEndType.ProperFinish)
                return;

            FinalizeZoneCaptures(gmZoneMan.allNodeZones);

            // This switch uses phaseEnd as the session requested it, not the corrected result from
            // ProcessEnding. Both operation-end results skip VP zone work, and any value not
            // listed throws.
            switch(phaseEnd)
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
                case ePhaseEndResult.OperationEnd_ForceLose:
                case ePhaseEndResult.OperationEnd:
                    break;
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Both outputs start as the requested phaseEnd and an empty hint. They are returned
        /// unchanged, and nothing is saved, unless the session ended with a proper finish.
        /// </summary>
        public void OnSessionUnloading(
            eSessionEndType sessionEnd,
            out ePhaseEndResult actualPhaseEnd,
            out string phaseEndHint)
        {
            actualPhaseEnd = phaseEnd;
            phaseEndHint = "";

            if (sessionEnd != eSessionEndType.ProperFinish)
                return;


            ProcessEnding(out actualPhaseEnd, out phaseEndHint);

            // Stage ends pass stageID + 1, while a phase end keeps the current stage ID. There is
            // no default case, so an unlisted result saves nothing.
            switch (actualPhaseEnd)
            {
                case ePhaseEndResult.PhaseEnd:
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
        /// The overrides are checked in order: a passing VP check beats lost spawns, and lost
        /// spawns beat running past the last stage. Triggered time limits later can still replace
        /// any result that isn't an operation end. Example: with 3 stages, stageID 2 and a
        /// requested StageEnd, nextStageIndex is 3, and 3 &gt;= 3 turns the result into
        /// OperationEnd with the LastStage hint.
        /// </summary>
        protected void ProcessEnding(out ePhaseEndResult actualPhaseEnd, out string endHint)
        {
            actualPhaseEnd = phaseEnd;
            endHint = "";
            
            var nextStageIndex = gmSetup.stageID + 1;

            if (ProcOpUtils.DoVPCheck(gmSetup))
            {
                // When the VP check passes, the stage ends whatever phaseEnd was requested. On the
                // last stage the whole operation ends instead.
                actualPhaseEnd = IsLastStage() ? ePhaseEndResult.OperationEnd : ePhaseEndResult.StageEnd;
                endHint = "LS_WFPhaseEndHint_VPDepleted";
            }
            else if(AreNoSpawnsRemaining())
            {
                actualPhaseEnd = ePhaseEndResult.OperationEnd_ForceLose;
                endHint = "LS_WFPhaseEndHint_SpawnsLost";
            }
            else if ((phaseEnd == ePhaseEndResult.StageEnd ||
                phaseEnd == ePhaseEndResult.StageEnd_TotalControl) && nextStageIndex >= gmSetup.runParams.stages.Count)
            {
                actualPhaseEnd = ePhaseEndResult.OperationEnd;
                endHint = "LS_WFPhaseEndHint_LastStage";
            }

            // Time-limit saves are told which stage the operation will be on after this
            // transition. For a stage end that is stageID + 1, otherwise the current stage; this
            // uses the result after the overrides above.
            var realStageIndexFromPhaseEnd = actualPhaseEnd == ePhaseEndResult.StageEnd || actualPhaseEnd == ePhaseEndResult.StageEnd_TotalControl ?
            gmSetup.stageID + 1 : gmSetup.stageID;

            foreach (var timeLimitSave in gmSetup.phaseSave.timeLimitSaves)
            {
                bool hasProcessedStage;
                timeLimitSave.ProcessStage(realStageIndexFromPhaseEnd, out hasProcessedStage);

                // A save that did not handle a stage change counts this transition as one elapsed
                // phase instead.
                if (!hasProcessedStage)
                {
                    timeLimitSave.ProcessPhaseEnd();
                }
            }
    

            // Operation-end results are final; time limits are only checked for phase and stage
            // ends.
            if (actualPhaseEnd == ePhaseEndResult.OperationEnd || actualPhaseEnd == ePhaseEndResult.OperationEnd_ForceLose)
                return;

            var exitsInThisStage = (from n in nexus.zoneManager.allNodeZones
                select n.GetComponent<ExitZone>()).ToList();
            exitsInThisStage.RemoveAll(e => e == null);

            // The player has an exit if the VP check passes or any exit zone belongs to the active
            // player's side. Only the FailIfNoExit action reads this.
            var playerHasExit = ProcOpUtils.DoVPCheck(gmSetup) || exitsInThisStage.Exists(e => e.core.allegiance.BelongsTo(GameQueries.activePlayer.side));

            // Every triggered limit is applied in list order, so a later triggered limit
            // overwrites the result and hint set by an earlier one.
            foreach (var timeLimitSave in gmSetup.phaseSave.timeLimitSaves)
            {
                bool isTriggered;
                OpTimeLimit.eActionType actionType;
                timeLimitSave.CheckTriggered(out isTriggered, out actionType);

                if (isTriggered)
                {
                    switch (actionType)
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
                            actualPhaseEnd = playerHasExit ? ePhaseEndResult.OperationEnd : ePhaseEndResult.OperationEnd_ForceLose;
                            endHint = "LS_WFPhaseEndHint_LastPhase";
                            break;
                        case OpTimeLimit.eActionType.NextStage:
                            // NextStage does not downgrade a total-control stage end, so the
                            // total-control flag reaches AdvanceStage.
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


        /// <summary>
        /// Only Blue gains are counted. Each gain is rounded on its own, so three separate gains of
        /// 0.4 add nothing to the report.
        /// </summary>
        void VPsAddedHandler(eSides side, float vpVal)
        {
            if (side != eSides.Blue)
                return;

            pointReport.VPGained += Mathf.RoundToInt(vpVal);
        }


        /// <summary>
        /// Retreaters are removed and platoons refit before the result is computed and the slot
        /// finalized. This path does not send the point report to the log.
        /// </summary>
        protected void FinalizeOperation(bool forceLose)
        {
            RemoveRetreaters();

            ProcessPlatoons();

            var result = GetOperationResult(forceLose);
            Debug.Log($"WFPB: Finalizing Operation, Slot: {gmSetup.saveSlotToUse} - {result}");

            ProcOpSaveManager.active.FinalizeWFState(gmSetup.saveSlotToUse, result);
        }

        /// <summary>
        /// Thresholds are checked from low to high with strict less-than. With the defaults
        /// 100/150/200, 149 VPs gives Minor, 150 gives Major, and 200 or more gives Total.
        /// forceLose returns Defeat without reading VPs.
        /// </summary>
        protected eOpResult GetOperationResult(bool forceLose)
        {
            if (forceLose)
                return eOpResult.Defeat;

            var vps = VPBank.active.BlueVPs;

            if (vps < gmSetup.runParams.VP_MinorVictory)
                return eOpResult.Defeat;

            if (vps < gmSetup.runParams.VP_MajorVictory)
                return eOpResult.Minor;

            if (vps < gmSetup.runParams.VP_TotalVictory)
                return eOpResult.Major;

            return eOpResult.Total;
        }


        /// <summary>
        /// Shared first step of AdvanceStage and AdvancePhase. It removes retreaters, then pays out
        /// operation points from OP zones and from kills.
        /// </summary>
        protected void CommonProcessing()
        {
            RemoveRetreaters();
            ProcessOPZones(gmZoneMan.opZones);
            ProcessOPGainForKills(ProcOpExtraGainsManager.active.totalOPKillGain);
        }


        /// <summary>
        /// On top of the common step, a stage advance refunds platoon sites and awards the stage's
        /// completion OPs, indexed by difficulty. It does not refit platoons or remove wrecks the
        /// way a phase advance does. Example: at difficulty index 2 with the default {50, 50, 35,
        /// 25}, the player and the report both get 35.
        /// </summary>
        protected void AdvanceStage(int nextStageID, bool isTotalControl)
        {
            CommonProcessing();

            RefundPltSites(gmSetup.phaseID);

            pointReport.wasStageDone = true;
            pointReport.CompletionBonus = gmSetup.stageDesc.OPsForCompletion[(int)gmSetup.difficulty];
            GameQueries.activePlayer.operationPoints.Add(pointReport.CompletionBonus);

            // The phase ID goes up by one on every saved transition, stage or phase.
            var nextPhaseID = gmSetup.phaseID + 1;

            Debug.Log($"WFPB: Advancing Stage, Slot: {gmSetup.saveSlotToUse}. PhaseID {nextPhaseID}. StageID: {nextStageID}. IsTotalControl: {isTotalControl}");
            SaveState(nextPhaseID, nextStageID, isTotalControl);
        }

        protected void AdvancePhase(int nextStageID)
        {
            CommonProcessing();

            ProcessPlatoons();
            RemoveWrecks();

            var nextPhaseID = gmSetup.phaseID + 1;

            Debug.Log($"ProcOpPB: Advancing Phase, Slot: {gmSetup.saveSlotToUse}. PhaseID {nextPhaseID}. StageID: {nextStageID}");
            SaveState(nextPhaseID, nextStageID, false);
        }


        /// <summary>
        /// Both advance paths end here: the accumulated report is logged first, then the slot is
        /// written.
        /// </summary>
        protected void SaveState(int nextPhaseID, int nextStageID, bool isTotalControl)
        {
            OpLogManager.active.AddPhaseRepLog(pointReport);
            ProcOpSaveManager.active.SaveWFState(gmSetup.saveSlotToUse, nextPhaseID, nextStageID, gmSetup.overwritePhaseInCampSave, isTotalControl);
        }

        /// <summary>
        /// Runs over every commander's subordinate platoons. A non-player platoon is removed if its
        /// side holds no node, and left where it is if the enemy holds none. Otherwise it may be
        /// pulled back toward its nearest friendly node. Player platoons are then resupplied and
        /// healed.
        /// </summary>
        protected void ProcessPlatoons()
        {
            foreach (var plt in GameQueries.commanders.Select(cmdr => cmdr.subordinatePlatoons).ToFlatList())
            {
                if (!plt.isPlayerPlatoon)
                {
                    var nearestFriendlyObjs = ProcOpGMZoneManager.active.allNodeZones
                        .Where(z => z.currentSide == plt.side).ToList();
                    var nearestEnemyObjs = ProcOpGMZoneManager.active.allNodeZones
                        .Where(z => z.currentSide == plt.side.GetOppositeSide()).ToList();

                    if (nearestFriendlyObjs.Count == 0)
                    {
                        plt.Remove(true);
                        continue;
                    }
                    else if (nearestEnemyObjs.Count == 0)  //No need to pull anyone back if there's no AI up front - as far as the AI knows, there's nothing wrong
                    {   
                        continue;
                    }

                    var pltPos = plt.GetPosition();

                    var nearestFriendly = nearestFriendlyObjs.MinBy(z => z.core.queries.GetDistanceTo(pltPos));
                    var nearestEnemy = nearestEnemyObjs.MinBy(z => z.core.queries.GetDistanceTo(pltPos));

                    var distFromFriendly = nearestFriendly.core.queries.GetDistanceTo(pltPos);
                    var distFromEnemy = nearestEnemy.core.queries.GetDistanceTo(pltPos);

                    // t is where the distance to the friendly node falls within
                    // zonePullbackFromRange. With the defaults 450 to 1000, a platoon 725 away
                    // gets t = 0.5, which lerps to a pullback of 300 in 250 to 350. The platoon is
                    // then placed 300 from the node, on the line toward where it stood.
                    var t = gmSetup.runParams.zonePullbackFromRange.InverseLerp(distFromFriendly, false);

                    // A platoon is only moved if it is beyond the start of the range and within
                    // 1000 units of an enemy-held node.
                    if (t > 0 && distFromEnemy < 1000)
                    {
                        var pullback = gmSetup.runParams.zonePullbackToRange.Lerp(t, false);

                        var nodePos = nearestFriendly.core.position;
                        var destRaw = Vector3.MoveTowards(nodePos, pltPos, pullback);

                        Vector3 dest;
                        // If the navmesh gives no valid position within 150 of the raw target, the
                        // platoon goes to a random point inside the friendly zone instead.
                        if (!UNavMeshManager.active.TryGetPosition(destRaw, out dest, 150, eNavQueryType.PreferOpen))
                        {
                            dest = nearestFriendly.core.queries.GetRandomPointInsideZone();
                        }

                        plt.Teleport(dest);
                    }
                }

                if (plt.isPlayerPlatoon)
                {
                    // A full refit restores to 1, otherwise to a third. Heavy artillery gets an
                    // ammo restore of 0 but is still healed.
                    var restoreAmount = gmSetup.runParams.fullPostPhaseRefit ? 1f : 0.33f;

                    plt.ammo.RestoreAmmo01(plt.parameters.isHeavyArtillery ? 0f : restoreAmount);
                    plt.health.RestoreHealth01(restoreAmount, gmSetup.runParams.allowPostPhaseRespawn);
                }
                

                // A player supply platoon gets twice its per-unit supply points through its child
                // supply module.
                if (plt.parameters.isSupply && plt.isPlayerPlatoon)
                {
                    plt.GetComponentInChildren<PlatoonSupplyModule>().GetGlobalSupplyPoints(plt.parameters.supplyPointsPerUnit * 2, null);
                }
            }
        }


        /// <summary>
        /// True when no Blue spawn node is owned by Blue. An empty spawn list also gives true,
        /// because TrueForAll holds on an empty list.
        /// </summary>
        bool AreNoSpawnsRemaining()
        {
            if(ProcOpGMZoneManager.active.blueSpawnNodes.TrueForAll(o => !o.node.core.allegiance.BelongsTo(eSides.Blue)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// stageID is zero-based, so the last stage is at Count - 1.
        /// </summary>
        protected bool IsLastStage() => gmSetup.stageID == gmSetup.runParams.stages.Count - 1;
    }
}
