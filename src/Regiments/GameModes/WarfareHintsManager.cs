/*
 * After scene setup, shows a phase hint on the first phase while its stored count is below 2. On
 * the first stage it also starts a coroutine that waits until the active player owns an exit node,
 * then shows a stage-exit hint. Campaigns flagged with a defensive stage hint use the defensive
 * variant instead. Shown counts persist in PlayerPrefs, and in the editor the exit hints ignore
 * the count limit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Units;
using meldefen.Regiments.GUI;
using meldefen.Regiments.Menu.GUI;
using meldefen.Regiments.Settings;
using meldefen.Localization;
using static meldefen.Regiments.GameModes.OpGMZoneManagerBase;

namespace meldefen.Regiments.GameModes
{
	public class WarfareHintsManager : SceneBehaviour
	{
		private WarfareGameModeSetup gmSetup;


		/// <summary>
		/// The two exit hints exclude each other: a campaign with a defensive hint never falls back
		/// to the normal one, even after the defensive count reaches 2.
		/// </summary>
		protected override void OnScenePostSetUp()
		{
			base.OnScenePostSetUp();
			gmSetup = (WarfareGameModeSetup)GameController.active.gmSetup;

			PhaseHint();
			if (gmSetup.stageID == 0)
			{
				if (gmSetup.campDesc.HasDefensiveStageHint)
				{
					if (PlayerPrefs.GetInt(SettingsPrefKeys.Hints_StageExitHint_Def_Count, 0) < 2 || Application.isEditor)
					{
						StartCoroutine(StageExitDefCoroutine());
						return;
					}
				}
				else if (PlayerPrefs.GetInt(SettingsPrefKeys.Hints_StageExitHint_Count, 0) < 2 || Application.isEditor)
				{
					StartCoroutine(StageExitCoroutine());
				}
			}
		}


        /// <summary>
        /// The game is paused whenever it isn't already, even when no window follows because the
        /// phase isn't 0 or the count has reached 2. The count is stored before showing, so the
        /// hint appears at most twice outside the editor too.
        /// </summary>
        private void PhaseHint()
		{
			if (!PauseManager.active.isPaused)
			{
				PauseManager.active.Pause(false, true);
			}

			int hintCount = PlayerPrefs.GetInt(SettingsPrefKeys.Hints_PhasesHint_Count, 0);
			if (gmSetup.phaseID == 0 && hintCount < 2)
			{
				PlayerPrefs.SetInt(SettingsPrefKeys.Hints_PhasesHint_Count, ++hintCount);
				YesWindowController.active.Show("LS_WF_Hint_1", "LS_Proceed");
			}
		}

		private IEnumerator StageExitCoroutine()
		{
			List<NodeRecord> records;
			do
			{
				// Polls every 0.35 to 0.65 seconds until an exit node belongs to the active
				// player.
				yield return new WaitForSeconds(0.5f + UnityEngine.Random.Range(-0.15f, 0.15f)); // Needs to be delayed, after stage node is placed on map.
				records = WarfareGMZoneManager.active.records;
			}
			while (!records.Exists((r) => r.isExit && r.node.core.allegiance.BelongsTo(GameQueries.activePlayer)));

			if (!PauseManager.active.isPaused)
			{
				PauseManager.active.Pause(false, true);
			}

			int hintCount = PlayerPrefs.GetInt(SettingsPrefKeys.Hints_StageExitHint_Count, 0);
			PlayerPrefs.SetInt(SettingsPrefKeys.Hints_StageExitHint_Count, ++hintCount);
			YesWindowController.active.Show("LS_WF_Hint_2", "LS_Proceed");
		}

		/// <summary>
		/// Same flow as StageExitCoroutine, but it uses the defensive count key and hint text.
		/// </summary>
		private IEnumerator StageExitDefCoroutine()
		{
			List<NodeRecord> records;
			do
			{
				yield return new WaitForSeconds(0.5f + UnityEngine.Random.Range(-0.15f, 0.15f)); // Needs to be delayed, after stage node is placed on map.
				records = WarfareGMZoneManager.active.records;
			}
			while (!records.Exists((r) => r.isExit && r.node.core.allegiance.BelongsTo(GameQueries.activePlayer)));

			if (!PauseManager.active.isPaused)
			{
				PauseManager.active.Pause(false, true);
			}

			int hintCount = PlayerPrefs.GetInt(SettingsPrefKeys.Hints_StageExitHint_Def_Count, 0);
			PlayerPrefs.SetInt(SettingsPrefKeys.Hints_StageExitHint_Def_Count, ++hintCount);
			YesWindowController.active.Show("LS_WF_Hint_3", "LS_Proceed");
		}
	}
}
