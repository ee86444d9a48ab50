/*
 * Fills the mission task panel for a warfare stage. Four real-time seconds after scene setup it
 * shows the VP thresholds, adds one task per non-depleted VP zone, and adds an advance-condition
 * task when the stage defines one. Each VP task follows its zone's allegiance through a handler
 * stored alongside its record, so OnDisable can unsubscribe it. Init must run before
 * OnScenePostSetUp and OnDisable, because it creates the lists they use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using meldefen.Localization;
using meldefen.Regiments.Zones;
using meldefen.Regiments.Units;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GUI;
using meldefen.Regiments.GUI.PlayerGUI;

namespace meldefen.Regiments.GameModes
{
	public class WarfareMissionTaskManager : SceneBehaviour
	{
		/// <summary>
		/// Pairs a VP zone with its panel task. Both are required, and a null for either throws.
		/// </summary>
		public class VPZoneTaskRecord
		{
			public PhaseVPZone zone;
			public MissionTask missionTask;

			public VPZoneTaskRecord(PhaseVPZone zone, MissionTask missionTask)
			{
				this.zone = zone ?? throw new ArgumentNullException(nameof(zone));
				this.missionTask = missionTask ?? throw new ArgumentNullException(nameof(missionTask));
			}
		}


		protected List<MissionTask> allMissionTasks;
		protected List<VPZoneTaskRecord> zoneTaskRecords;


		private WarfareInitNexus nexus;
		/// <summary>
		/// Kept index-aligned with zoneTaskRecords: AddVPZoneTask appends to both, and OnDisable
		/// uses the shared index to remove the exact delegate instance it added.
		/// </summary>
		private List<Action<eSides>> zoneChangeDelegates;


		public void Init(WarfareInitNexus nexus)
		{
			this.nexus = nexus;

			allMissionTasks = new List<MissionTask>();
			zoneTaskRecords = new List<VPZoneTaskRecord>();
			zoneChangeDelegates = new List<Action<eSides>>();
		}

		protected override void OnScenePostSetUp()
		{
			base.OnScenePostSetUp();
			GameController.active.SessionFinished += SessionFinishedHandler;
			StartCoroutine(DelayedTaskCreation());
		}

		/// <summary>
		/// Records whose zone is already destroyed are skipped, since their core can't be reached.
		/// </summary>
		protected void OnDisable()
		{
			GameController.active.SessionFinished -= SessionFinishedHandler;

			for (int i = 0; i < zoneTaskRecords.Count; i++)
			{
				if (NullChecks.isNull(zoneTaskRecords[i].zone))
					continue;

				zoneTaskRecords[i].zone.core.ZoneAllegianceChanged -= zoneChangeDelegates[i];
			}
		}

		private IEnumerator DelayedTaskCreation()
		{
			// A real-time wait runs regardless of Time.timeScale.
			yield return new WaitForSecondsRealtime(4f);

			WarfareCampaignDescriptor campDesc = nexus.gmSetup.campDesc;
			WarfareStageDescriptor stageDesc = nexus.gmSetup.stageDesc;

			// Thresholds read as minor / major / total, for example 10 / 20 / 30.
			MissionTasksPanel.active.ShowVPGoals(
				$"{campDesc.VP_MinorVictory} / {campDesc.VP_MajorVictory} / {campDesc.VP_TotalVictory}"
			);

			List<PhaseVPZone> vpZones = WarfareGMZoneManager.active.vpZones;
			for (int i = 0; i < vpZones.Count; i++)
			{
				AddVPZoneTask(vpZones[i]);
			}

			if(stageDesc.hasAdvanceCondition)
			{
				MissionTask advanceTask = MissionTasksPanel.active.AddMissionTask("LS_MissionTask_WF_AdvanceCondition", "\n", stageDesc.advanceConditionLocID);
				advanceTask.SetState(eMissionTaskStatuses.Active);
				allMissionTasks.Add(advanceTask);
			}
		}

		protected void AddVPZoneTask(PhaseVPZone vpZone)
		{
			if (vpZone.state == PhaseVPZone.eState.Depleted)
				return;

			PhaseVPZoneData vpZoneData = vpZone.vpData;
			L10NString goalNameL10NString = null;
            // Hold zones show their end-phase gain followed by a slash and the phase text; Take
            // zones show only the gain.
            if (vpZoneData.gainType == PhaseVPZoneData.eGainType.Hold)
				goalNameL10NString = new L10NString("LS_MissionTask_Hold_Specific", " ", vpZone.core.displayName,
					"\n", $"    + {vpZoneData.EndPhaseGain}/", "LS_WFPhase");
			else
				goalNameL10NString = new L10NString("LS_MissionTask_Take_Specific", " ", vpZone.core.displayName,
					"\n", $"    + {vpZoneData.EndPhaseGain}");

			MissionTask task = MissionTasksPanel.active.AddMissionTask(goalNameL10NString.items);
			allMissionTasks.Add(task);
			VPZoneTaskRecord record = new VPZoneTaskRecord(vpZone, task);
			zoneTaskRecords.Add(record);

			// The lambda reads vpZone.state when the event fires, so the handler sees the zone's
			// state at that moment rather than its state at subscription.
			Action<eSides> zoneAllegianceChangeDel = (side) => ZoneStateChangedHandler(vpZone, vpZone.state, side);
			zoneChangeDelegates.Add(zoneAllegianceChangeDel);
			vpZone.core.ZoneAllegianceChanged += zoneAllegianceChangeDel;

			// Called once right away so the new task matches the zone's current owner.
			ZoneStateChangedHandler(vpZone, vpZone.state, vpZone.core.allegiance.GetCurrentSide());
		}

		/// <summary>
		/// Does nothing when the zone has no record or the passed state is Inactive. Any other
		/// non-Active zone state marks the task Inactive. An Active zone owned by the active player
		/// marks it Completed; otherwise it is set back to Active.
		/// </summary>
		protected virtual void ZoneStateChangedHandler(PhaseVPZone vpZone, PhaseVPZone.eState state, eSides side)
		{
			VPZoneTaskRecord record = zoneTaskRecords.Find((r) => r.zone == vpZone);
			if (record == null || state == PhaseVPZone.eState.Inactive)
				return;

			if (vpZone.state != PhaseVPZone.eState.Active)
			{
				record.missionTask.SetState(eMissionTaskStatuses.Inactive);
				return;
			}

			if (vpZone.core.allegiance.BelongsTo(GameQueries.activePlayer))
			{
				record.missionTask.SetState(eMissionTaskStatuses.Completed);
			}
			else
			{
				record.missionTask.SetState(eMissionTaskStatuses.Active, false);
			}
		}

		/// <summary>
		/// Unsubscribes once the session ends. OnDisable removes the handler again, which does
		/// nothing for a C# event that no longer holds it.
		/// </summary>
		protected virtual void SessionFinishedHandler(eSessionEndType endType)
		{
			GameController.active.SessionFinished -= SessionFinishedHandler;
		}
	}
}
