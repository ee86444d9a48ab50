/*
 * Runs one timed warfare phase. Init attaches a countdown time module, and the session ends once
 * that countdown is done. The outcome is always reported as a draw, with White as the winning
 * side. At session end and again at unloading, every card held by the active EventCardExecutor is
 * cleaned up. On a proper finish, unloading goes through the post-phase handler, a timed save
 * window and the post-phase menu instead of the base unloading, so postBattleHandler must be
 * assigned before the session ends.
 */
using System.Collections;
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.Atmospehrics;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.Menu.GUI;
using meldefen.Regiments.Menu.GUI.SkirmishMenu;
using meldefen.Regiments.SaveStates;
using meldefen.Regiments.SceneManagement;
using Sirenix.OdinInspector;
using UnityEngine;
using meldefen.Localization;

namespace meldefen.Regiments.GameModes
{
	public class WarfareGameMode : GameModeBase
	{
		#region Singleton pattern
		public static WarfareGameMode active => ia.instance;
		static SceneSingletonAccessor<WarfareGameMode> ia = new SceneSingletonAccessor<WarfareGameMode>(false);
		#endregion

		#region fields and properties
		public WarfareParameters parameters;
		public WarfareGameModeSetup gmSetup;

		[HideInInspector]
		public WarfarePostPhaseHandler postBattleHandler;
		#endregion

		public void Init(WarfareParameters parameters, WarfareGameModeSetup gmSetup)
		{
			this.parameters = parameters;
			this.gmSetup = gmSetup;
			// A stage override takes its minutes from the stage descriptor, converted to seconds
			// for the timer; for example, 15 minutes becomes 900 seconds.
			if (gmSetup.stageDesc.overrideTimeLimits)
			{
				var phaseLengthInMinutes = gmSetup.stageDesc.timeLimitMinutes;
				var tmCMT = gameObject.AddComponent<CountdownTimeModule>();

				tmCMT.Init(phaseLengthInMinutes * 60);

				timeModule = tmCMT;

			}
			else
			{
				// Without an override, LongPhases gives 30 minutes (1800 s) and otherwise 20
				// minutes (1200 s).
				var phaseLengthInMinutes = gmSetup.advRulesData.LongPhases ? 30 : 20;
				var tmCMT = gameObject.AddComponent<CountdownTimeModule>();
				tmCMT.Init(phaseLengthInMinutes * 60);
				timeModule = tmCMT;
			}


		}

		public override void OnSessionEnd(eSessionEndType endType)
		{
			base.OnSessionEnd(endType);
			if (!EventCardExecutor.active.eventCards.IsNullOrEmpty())
			{
				EventCardExecutor.active.eventCards.ForEach(c => c.CleanUp());
			}
			// postBattleHandler is assigned by the factory after Init; it must be set by now.
			postBattleHandler.OnSessionEnd(endType);
		}

		public override void OnSessionUnloading(eSessionEndType endType)
		{
			if (!EventCardExecutor.active.eventCards.IsNullOrEmpty())
			{
				EventCardExecutor.active.eventCards.ForEach(c => c.CleanUp());
			}

			// Only a proper finish takes the custom path; every other end type goes straight to
			// the base unloading.
			if (endType== eSessionEndType.ProperFinish)
			{
				postBattleHandler.OnSessionUnloading(endType, out var actualPhaseEnd, out var phaseEndHint);
				StartCoroutine(DisplaySaveMessage(actualPhaseEnd, phaseEndHint));
				// The menu flag is true for both kinds of operation end, including a forced loss.
				PostPhaseMenu.active.Show(actualPhaseEnd== ePhaseEndResult.OperationEnd || actualPhaseEnd== ePhaseEndResult.OperationEnd_ForceLose);
			}
			else
			{
				base.OnSessionUnloading(endType);
				return;
			}
		}

		IEnumerator DisplaySaveMessage(ePhaseEndResult actualPhaseEnd, string phaseEndHint)
		{
			// curPhaseID turns the zero-based phaseID into a display number (0 shows as 1).
			// nextPhaseID is stageID plus two, so stageID 1 gives 3.
			var curPhaseID = gmSetup.phaseID + 1;
			var nextPhaseID = gmSetup.stageID + 1 + 1;

			SavingWindowController.active.Show(gmSetup.saveSlotToUse, actualPhaseEnd, curPhaseID, nextPhaseID, phaseEndHint);
			// Real-time waits keep the window up for 10 seconds even when the time scale is zero.
			yield return new WaitForSecondsRealtime(10f);
			SavingWindowController.active.Hide();
			yield return new WaitForSecondsRealtime(0.5f);
		}

		public override bool CheckEndCondition() => timeModule.isDone;


		public override void GetOutcome(out eSides winningSide, out eGameResult result)
		{
			winningSide = eSides.White;
			result = eGameResult.Draw;
		}
	}
}
