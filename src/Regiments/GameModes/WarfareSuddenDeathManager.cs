/*
 * Watches for the conditions that end a stage early and drives a three-state machine from Inactive
 * to Finalizing to Finished. After post-setup, a coroutine checks each frame for lost deployment
 * zones, all nodes lost, victory points used up in the last stage, or all nodes captured. The
 * first match sets the winner and phase result, announces it, and starts a 10-second persistent
 * timer; when it expires, Finish ends the session. If all attacks are defeated, the player is
 * instead asked once, after 15 seconds, whether to end the phase early.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.Audio;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.GUI.PlayerGUI.Regiment;
using meldefen.Regiments.Menu.GUI;
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class WarfareSuddenDeathManager : SceneBehaviour
    {
        /// <summary>
        /// Raised once per finalization with the winning side.
        /// </summary>
        public event Action<eSides> SuddenDeathActivated;

        public enum eStates
        {
            Inactive,
            Finalizing,
            Finished
        }


        private WarfareInitNexus nexus;
        private WarfareGameMode gameMode;
        private WarfareEnemySpawnManager spawnMan;


        private MBTimer endGameTimer;


        public eStates state { get; protected set; }

        public eSides winningSide { get; protected set; }


        /// <summary>
        /// Set as soon as the optional-skip prompt is scheduled and never reset, so the prompt is
        /// offered at most once.
        /// </summary>
        private bool optionalSkipDelayStarted = false;


        public void Init(WarfareInitNexus nexus, WarfareGameMode gameMode, WarfareEnemySpawnManager spawnMan)
        {
            this.nexus = nexus;
            this.gameMode = gameMode;
            this.spawnMan = spawnMan;

            this.state = eStates.Inactive;
        }

        /// <summary>
        /// Hands back the persistent end-game timer if the object is disabled during finalization.
        /// </summary>
        private void OnDisable()
        {
            if (endGameTimer != null)
                TimerManager.active.RemovePersistentTimer(endGameTimer);
        }

        protected override void OnScenePostSetUp()
        {
            base.OnScenePostSetUp();

            StartCoroutine(DelayedChecks());
        }

        /// <summary>
        /// Waits half a second plus a frame before the first check, then polls once per frame
        /// indefinitely. In Finished it keeps looping without doing anything.
        /// </summary>
        private System.Collections.IEnumerator DelayedChecks()
        {
            yield return new WaitForSeconds(.5f);
            yield return null;

            while (true)
            {
                yield return null;

                var gameModeSetup = nexus.gmSetup;
                var stageDesc = gameModeSetup.stageDesc;

                //taking deployment zones
                var nls = AreNoSpawnsRemaining();

                //taking all enemy nodes
                var aanb = stageDesc.winStageByTakingAllNodes && AreAllNodesCappedBy(eSides.Blue);

                //losing all points, ie. losing all nodes
                var allnls = stageDesc.loseStageByLosingAllNodes && AreAllNodesCappedBy(eSides.Red);

                //game over in last sector
                var vpr = IsLastStage() && WarfareUtils.DoVPCheck(gameModeSetup);

                //destroying all mob groups
                var taad = stageDesc.earlyEndPhaseByDefeatingAttacks && AreAllAttacksDefeated();

                // The order of the checks sets priority when several hold in the same frame. Red
                // outcomes come first, so losing deployment zones outranks every Blue win.
                switch (state)
                {
                    case eStates.Inactive:
                        if (nls)
                        {
                            StartFinalization(eSides.Red, ePhaseEndResult.OperationEnd, "LS_AnnouncerMessage_PhaseEnd_DeploymentZonesLost");
                        }
                        else if (allnls)
                        {
                            StartFinalization(eSides.Red, ePhaseEndResult.StageEnd, "LS_AnnouncerMessage_PhaseEnd_AllNodesLost");
                        }
                        else if (vpr)
                        {
                            StartFinalization(eSides.Blue, ePhaseEndResult.StageEnd_TotalControl, "LS_AnnouncerMessage_PhaseEnd_VPsDepleted");
                        }
                        else if (aanb)
                        {
                            StartFinalization(eSides.Blue, ePhaseEndResult.StageEnd_TotalControl, "LS_AnnouncerMessage_PhaseEnd_AllNodesCapped");
                        }
                        else if (taad)
                        {
                            // Here continue jumps to the next frame of the while loop, so the skip
                            // is never scheduled twice.
                            if (optionalSkipDelayStarted)
                                continue;

                            StartCoroutine(StartOptionalSkip());
                        }

                        break;

                    case eStates.Finalizing:
                        // Finish runs once the 10-second timer set by StartFinalization has
                        // expired.
                        if (endGameTimer.isDone)
                            Finish();

                        break;

                    case eStates.Finished:
                        break;
                }
            }
        }

        /// <summary>
        /// Ends the session with the stored winning side as a total result and proper finish, then
        /// switches to Finished so the polling loop goes idle.
        /// </summary>
        private void Finish()
        {
            if (endGameTimer != null)
                TimerManager.active.RemovePersistentTimer(endGameTimer);

            endGameTimer = null;

            GameController.active.EndSession(winningSide, eGameResult.Total, eSessionEndType.ProperFinish);

            state = eStates.Finished;
        }

        /// <summary>
        /// Winner and phase result are stored before the state changes, because Finish reads
        /// winningSide later. The voice report follows the winner: player domination for Blue and
        /// enemy domination otherwise. The text message is shown even when announce is false.
        /// </summary>
        private void StartFinalization(eSides winningSide, ePhaseEndResult phaseEnd, string message, bool announce = true)
        {
            this.winningSide = winningSide;

            gameMode.postBattleHandler.phaseEnd = phaseEnd;
            state = eStates.Finalizing;

            if (announce)
            {
                eVoiceReportTypes type = winningSide == eSides.Blue ? eVoiceReportTypes.Announcer_TotalDomPlayer : eVoiceReportTypes.Announcer_TotalDomEnemy;
                AnnouncerReportsManager.active.AddVoiceReport(type);
            }

            AnnouncerPanel.active.AddMessage(eAnnouncementType.Important, message);

            SuddenDeathActivated?.Invoke(winningSide);

            // The 10-second grace timer is persistent and is released in Finish or OnDisable.
            endGameTimer = TimerManager.active.GetPersistentTimer(10f, "wfsuddendeth");
            endGameTimer.Start();
        }

        /// <summary>
        /// The flag is set before the wait so the polling loop does not start a second prompt.
        /// After 15 seconds, the prompt is dropped if a finalization has started in the meantime.
        /// Otherwise the shop is hidden, the game is paused, input is blocked, and a yes-no window
        /// asks whether to end early.
        /// </summary>
        private System.Collections.IEnumerator StartOptionalSkip()
        {
            optionalSkipDelayStarted = true;

            //prepare and display yes-no window
            yield return new WaitForSeconds(15f);

            if (state != eStates.Inactive)
                yield break;

            TaskForceShopPanel.active.Hide();
            PauseManager.active.Pause(true, true);
            InputStateController.active.BlockInput();
            YesNoWindowController.active.Show("LS_EarlyEnd_AttacksDefeated", "LS_Yes", "LS_No");
            YesNoWindowController.active.OnDecision += OptionalSkipHandler;
        }

        /// <summary>
        /// The handler unsubscribes first so only one decision is handled. Yes removes every
        /// remaining spawned platoon, makes Blue the winner with a plain phase end, and calls
        /// Finish at once without the 10-second delay. No rolls back the pause and restores input,
        /// and the prompt is not offered again.
        /// </summary>
        private void OptionalSkipHandler(bool decision)
        {
            YesNoWindowController.active.OnDecision -= OptionalSkipHandler;

            if (decision)
            {
                spawnMan.spawnedPlts
                    .Where(p => NullChecks.isNotNull(p))
                    .ForEach(p => p.Remove(true));

                winningSide = eSides.Blue;
                gameMode.postBattleHandler.phaseEnd = ePhaseEndResult.PhaseEnd;

                Finish();
            }
            else
            {
                PauseManager.active.RollBack();
                InputStateController.active.AllowInput();
            }
        }

        /// <summary>
        /// This is true when no spawn records are pending and at most one spawned platoon is still
        /// alive and not retreating. For example, empty records and one live attacker count as
        /// defeated.
        /// </summary>
        private bool AreAllAttacksDefeated()
        {
            return spawnMan.records.Count == 0
                && spawnMan.spawnedPlts.Count(p => !NullChecks.isNull(p) && !p.isRetreating) <= 1;
        }

        /// <summary>
        /// This holds only if every play node belongs to the side. An empty node list also gives
        /// true.
        /// </summary>
        private bool AreAllNodesCappedBy(eSides side)
        {
            if (nexus.zoneManager.playNodeZones.TrueForAll(o => o.core.allegiance.BelongsTo(side)))
                return true;

            return false;
        }

        private bool AreNoRedSpawnsRemaining()
        {
            var sns = nexus.zoneManager.redSpawnNodes;
            if (sns.TrueForAll(o => !o.node.core.allegiance.BelongsTo(eSides.Red)))
                return true;

            return false;
        }

        /// <summary>
        /// The stage ID is compared with the last index, so with 3 stages only stage 2 counts.
        /// </summary>
        private bool IsLastStage()
        {
            return nexus.gmSetup.stageID == nexus.gmSetup.campDesc.stages.Count - 1;
        }

        /// <summary>
        /// This is true once no Blue spawn node is still held by Blue, and also when there are no
        /// Blue spawn nodes at all.
        /// </summary>
        private bool AreNoSpawnsRemaining()
        {
            var sns = nexus.zoneManager.blueSpawnNodes;
            if (sns.TrueForAll(o => !o.node.core.allegiance.BelongsTo(eSides.Blue)))
                return true;

            return false;
        }
    }
}
