/*
 * Watches a procedural operation stage for end conditions and runs a two-step ending. When a
 * condition is met it records the winner, sets the phase-end type on the game mode's post-battle
 * handler, announces the result and starts a ten-second persistent timer; it ends the session once
 * that timer is done. Init must supply the nexus, game mode and spawn manager before the scene's
 * post-setup hook starts the polling coroutine, because the coroutine reads all three every frame.
 * If all attacks are beaten and nothing else has ended the stage, a delayed yes/no dialog lets the
 * player end the phase early.
 */
using meldefen.Regiments.Audio;
using meldefen.Regiments.GUI;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.GUI.PlayerGUI.Regiment;
using meldefen.Regiments.Menu.GUI;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Zones;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class ProcOpSuddenDeathManager : SceneBehaviour
    {
        /// <summary>
        /// Moves from Inactive to Finalizing to Finished. Once Finished, the polling loop only hits
        /// its default branch.
        /// </summary>
        public eStates state { get; protected set; } = eStates.Inactive;
        public eSides winningSide { get; protected set; }

        /// <summary>
        /// Raised with the winning side each time StartFinalization runs.
        /// </summary>
        public event Action<eSides> SuddenDeathActivated;

        public enum eStates
        {
            Inactive,
            Finalizing,
            Finished
        }

        private ProcOpInitNexus nexus;
        private ProcOpGameMode gameMode;
        private ProcOpEnemySpawnManager spawnMan;

        /// <summary>
        /// Set only from StartFinalization until Finish. It is released on disable so the timer
        /// manager does not keep it.
        /// </summary>
        private MBTimer endGameTimer;

        public void Init(ProcOpInitNexus nexus, ProcOpGameMode gameMode, ProcOpEnemySpawnManager spawnMan)
        {
            this.nexus = nexus;
            this.gameMode = gameMode;
            this.spawnMan = spawnMan;

            // Resets only the state; any existing timer and the optional-skip flag are left
            // untouched.
            state = eStates.Inactive;
        }

        private void OnDisable() {
            
            if(endGameTimer != null)
                TimerManager.active.RemovePersistentTimer(endGameTimer);
        }

        protected override void OnScenePostSetUp()
        {
            base.OnScenePostSetUp();
            // The coroutine loops forever and stops only when Unity stops coroutines on this
            // behaviour, for example on disable or destroy.
            StartCoroutine(DelayedChecks());
        }

        IEnumerator DelayedChecks() {
            // Waits half a second plus one frame before the first check, which gives the scene's
            // zones and spawns time to settle.
            yield return new WaitForSeconds(0.5f);
            yield return null;

            while (true)
            {
                yield return null;

                // All five conditions are evaluated every frame, whatever the current state.
                var gmSetup = nexus.gmSetup;
                var stageDesc = nexus.gmSetup.stageDesc;

                var endFail = AreNoSpawnsRemaining();
                var endWinNodesCaptured = stageDesc.winStageByTakingAllNodes && AreAllNodesCappedBy(eSides.Blue);
                var endLoseNodesLost = stageDesc.loseStageByLosingAllNodes && AreAllNodesCappedBy(eSides.Red);
                var endWinVPsDepleted = IsLastStage() && ProcOpUtils.DoVPCheck(gmSetup);
                var earlyEndcheck = stageDesc.earlyEndPhaseByDefeatingAttacks && AreAllAttacksDefeated();

                // The if/else chain sets the priority. Losing every blue spawn ends the whole
                // operation, then losing all nodes, then VP depletion on the last stage, then
                // capturing all nodes, then the optional skip. For example, if Blue loses its last
                // spawn and captures every node in the same frame, Red wins with OperationEnd.
                switch (state)
                {
                    case eStates.Inactive:
                        {
                            if (endFail) {
                                StartFinalization(eSides.Red, ePhaseEndResult.OperationEnd, "LS_AnnouncerMessage_PhaseEnd_DeploymentZonesLost");
                            }
                            else if (endLoseNodesLost) {
                                StartFinalization(eSides.Red, ePhaseEndResult.StageEnd, "LS_AnnouncerMessage_PhaseEnd_AllNodesLost");
                            }
                            else if (endWinVPsDepleted) {
                                StartFinalization(eSides.Blue, ePhaseEndResult.StageEnd_TotalControl, "LS_AnnouncerMessage_PhaseEnd_VPsDepleted");
                            }
                            else if (endWinNodesCaptured) {
                                StartFinalization(eSides.Blue, ePhaseEndResult.StageEnd_TotalControl, "LS_AnnouncerMessage_PhaseEnd_AllNodesCapped");
                            }
                            else if (earlyEndcheck){
                                // The flag is never cleared, so the skip dialog can be offered at
                                // most once per instance.
                                if(!optionalSkipDelayStarted)
                                    StartCoroutine(StartOptionalSkip());
                            }

                            break;
                        }
                    case eStates.Finalizing:
                        {
                            // While Finalizing, endGameTimer is non-null because StartFinalization
                            // set it before changing state.
                            if (endGameTimer.isDone) {
                                
                                Finish();
                            }
                            break;
                        }
                    default:
                        {
                            break;
                        }


                }
                
            }
        }


        /// <summary>
        /// Ends the session with the stored winningSide and a Total result. Callers must set
        /// winningSide and the phase-end type first.
        /// </summary>
        private void Finish() {
            if(endGameTimer != null)
                TimerManager.active.RemovePersistentTimer(endGameTimer);
            endGameTimer = null;

            GameController.active.EndSession(winningSide, eGameResult.Total, eSessionEndType.ProperFinish);
            state = eStates.Finished;
        }

        /// <summary>
        /// Entering Finalizing stops the Inactive branch from starting a second ending. The session
        /// itself ends later, when the timer started here is done.
        /// </summary>
        private void StartFinalization(eSides winningSide, ePhaseEndResult phaseEnd, string message, bool announce = true) {
            this.winningSide = winningSide;
            gameMode.postBattleHandler.phaseEnd = phaseEnd;
            state = eStates.Finalizing;

            if (announce) {
                // Blue picks the player's total-domination report and any other side picks the
                // enemy's.
                eVoiceReportTypes report = winningSide == eSides.Blue ? eVoiceReportTypes.Announcer_TotalDomPlayer : eVoiceReportTypes.Announcer_TotalDomEnemy;
                AnnouncerReportsManager.active.AddVoiceReport(report);
            }

            AnnouncerPanel.active.AddMessage(eAnnouncementType.Important, new string[] { message });
            this.SuddenDeathActivated?.Invoke(winningSide);

            // Ten-second grace period between the announcement and the session end.
            endGameTimer = TimerManager.active.GetPersistentTimer(10f, "wfsuddendeth");
            endGameTimer.Start();
        }

        private bool optionalSkipDelayStarted = false;
        /// <summary>
        /// Waits 15 seconds and offers the dialog only if no other ending started meanwhile. It
        /// pauses the game, hides the shop and blocks input until the player answers.
        /// </summary>
        private IEnumerator StartOptionalSkip()
        {
            optionalSkipDelayStarted = true;

            yield return new WaitForSeconds(15f);

            if (state == eStates.Inactive) {
                TaskForceShopPanel.active.Hide();
                PauseManager.active.Pause(true, true);
                InputStateController.active.BlockInput();
                YesNoWindowController.active.Show("LS_EarlyEnd_AttacksDefeated", "LS_Yes", "LS_No");
                // The handler unsubscribes itself, so each offer gets exactly one answer.
                YesNoWindowController.active.OnDecision += OptionalSkipHandler;
            }
                
        }

        /// <summary>
        /// Yes removes every still-existing spawned platoon and ends the session at once with Blue
        /// as winner and PhaseEnd, skipping the timer and the announcement. No undoes the pause and
        /// the input block. Because the skip flag stays set, the dialog is not offered again.
        /// </summary>
        private void OptionalSkipHandler(bool decision) {
            YesNoWindowController.active.OnDecision -= OptionalSkipHandler;

            if (decision) {
                spawnMan.spawnedPlts.Where(p => NullChecks.isNotNull(p)).ForEach(p => p.Remove(true));
                winningSide = eSides.Blue;
                gameMode.postBattleHandler.phaseEnd = ePhaseEndResult.PhaseEnd;
                Finish();
            }
            else {
                PauseManager.active.RollBack();
                InputStateController.active.AllowInput();
            }
        }

        /// <summary>
        /// True only when the spawn manager has no records left and at most one live,
        /// non-retreating spawned platoon remains. For example, no records and three platoons of
        /// which two are retreating gives a count of 1, which returns true.
        /// </summary>
        private bool AreAllAttacksDefeated() {
            if (spawnMan.records.Count == 0)
                return spawnMan.spawnedPlts.Count(p => !NullChecks.isNull(p) && !p.isRetreating) <= 1;

            return false;
        }

        /// <summary>
        /// List.TrueForAll returns true for an empty list, so a stage with no play nodes counts as
        /// fully captured by either side.
        /// </summary>
        private bool AreAllNodesCappedBy(eSides side) {
            if(nexus.zoneManager.playNodeZones.TrueForAll(o => o.core.allegiance.BelongsTo(side))){
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when no red spawn node's core belongs to Red; an empty list also gives true.
        /// </summary>
        private bool AreNoRedSpawnsRemaining() {

            if (nexus.zoneManager.redSpawnNodes.TrueForAll(o => !o.node.core.allegiance.BelongsTo(eSides.Red))) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// stageID is zero-based: with three stages, the last one has ID 2.
        /// </summary>
        private bool IsLastStage()
        {
            return nexus.gmSetup.stageID == nexus.gmSetup.runParams.stages.Count - 1;
        }

        /// <summary>
        /// True once no blue spawn node belongs to Blue. An empty list also gives true, which would
        /// end the operation as a Red win.
        /// </summary>
        private bool AreNoSpawnsRemaining()
        {            
            if (nexus.zoneManager.blueSpawnNodes.TrueForAll(o => !o.node.core.allegiance.BelongsTo(eSides.Blue))){                
                return true;
            }

            return false;
        }

    }
}
