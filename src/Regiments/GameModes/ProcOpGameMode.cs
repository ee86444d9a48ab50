/*
 * Game mode for a procedural operation phase: it ends when the countdown runs out and always
 * reports a draw. Init must run first to store the parameters and setup and to attach the timer
 * that CheckEndCondition reads. At session end, event cards are cleaned up and the post-phase
 * handler is called. On a proper finish, the handler supplies the phase result, a saving window
 * shows for ten seconds and the post-phase menu opens.
 */
using System.Collections;
using UnityEngine;
using meldefen.Regiments.Menu.GUI;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen;

namespace meldefen.Regiments.GameModes
{
    public class ProcOpGameMode : GameModeBase
    {
        public ProcOpParameters parameters;
        public ProcOpGameModeSetup gmSetup;
        /// <summary>
        /// Not assigned here; it must be set before the session ends, since both session callbacks
        /// call it.
        /// </summary>
        [HideInInspector] public ProcOpPostPhaseHandler postBattleHandler;

        private static SceneSingletonAccessor<ProcOpGameMode> ia = new SceneSingletonAccessor<ProcOpGameMode>(false);
        public static ProcOpGameMode active { get { return ia.instance; } }

        public void Init(ProcOpParameters parameters, ProcOpGameModeSetup gmSetup)
        {
            this.parameters = parameters;
            this.gmSetup = gmSetup;

            var timeMod = gameObject.AddComponent<CountdownTimeModule>();

            // With no override, LongPhases gives 30 × 60 = 1800 seconds and otherwise 1200; an
            // override of 25 minutes gives 1500.
            if (gmSetup.stageDesc.overrideTimeLimits)
            {
                timeMod.Init(gmSetup.stageDesc.timeLimitMinutes * 60);
            }
            else
            {
                int timeLimit = gmSetup.advRulesData.LongPhases ? 30 : 20;
                timeMod.Init(timeLimit * 60);
            }

            timeModule = timeMod;
        }

        public override void OnSessionEnd(eSessionEndType endType)
        {
            base.OnSessionEnd(endType);
            // Cleanup is skipped when the event card list is null or empty.
            if (!EventCardExecutor.active.eventCards.IsNullOrEmpty())
            {
                EventCardExecutor.active.eventCards.ForEach(c => c.CleanUp());
            }
            postBattleHandler.OnSessionEnd(endType);
        }

        public override void OnSessionUnloading(eSessionEndType endType)
        {
            if (!EventCardExecutor.active.eventCards.IsNullOrEmpty())
            {
                EventCardExecutor.active.eventCards.ForEach(c => c.CleanUp());
            }
            // Only a proper finish bypasses base.OnSessionUnloading in favour of the post-phase
            // flow.
            if (endType == eSessionEndType.ProperFinish)
            {
                ePhaseEndResult actPhaseEnd;
                string phaseEndHint;

                postBattleHandler.OnSessionUnloading(endType, out actPhaseEnd, out phaseEndHint);
                StartCoroutine(DisplaySaveMessage(actPhaseEnd, phaseEndHint));
                // The menu's flag is true for both OperationEnd and OperationEnd_ForceLose.
                PostPhaseMenu.active.Show(actPhaseEnd == ePhaseEndResult.OperationEnd ||
                    actPhaseEnd == ePhaseEndResult.OperationEnd_ForceLose);
            }
            else
                base.OnSessionUnloading(endType);
        }

        /// <summary>
        /// Realtime waits keep the ten-second display independent of the time scale, and the phase
        /// number is shown one-based.
        /// </summary>
        private IEnumerator DisplaySaveMessage(ePhaseEndResult actualPhaseEnd, string phaseEndHint)
        {
            int curPhase = this.gmSetup.phaseID + 1;
            int curOperation = this.gmSetup.stageID + 1 + 1; // We still have PROC_1 in the index while it's not displayed

            SavingWindowController.active.Show(this.gmSetup.saveSlotToUse, actualPhaseEnd, curPhase, curOperation, phaseEndHint);
            yield return new WaitForSecondsRealtime(10);
            SavingWindowController.active.Hide();
            yield return new WaitForSecondsRealtime(0.5f);
        }

        public override bool CheckEndCondition()
        {
            return timeModule.isDone;
        }

        public override void GetOutcome(out eSides winningSide, out eGameResult result)
        {
            winningSide = eSides.White;
            result = eGameResult.Draw;
        }
    }
}
