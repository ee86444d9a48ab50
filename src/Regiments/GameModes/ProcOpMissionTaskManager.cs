/*
 * Lists the operation's goals on the mission tasks panel and keeps each VP zone's task status in
 * step with the zone's owner. Init must run before scene post-setup, because the coroutine started
 * there reads the nexus and the lists. After a delay in real time it shows the victory thresholds,
 * one task for each VP zone not yet depleted, and an advance task when the stage has one. Every
 * zone task subscribes a delegate to its zone's ownership event, and OnDisable removes those
 * delegates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using meldefen.Localization;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.Zones;
using UnityEngine;


namespace meldefen.Regiments.GameModes
{
    public class ProcOpMissionTaskManager : SceneBehaviour
    {
        /// <summary>
        /// Pairs a VP zone with its task; the constructor rejects null for either.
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
        private ProcOpInitNexus nexus;
        /// <summary>
        /// Kept in step with zoneTaskRecords, so index i in both lists refers to the same zone,
        /// which OnDisable relies on to remove the exact delegate it added.
        /// </summary>
        private List<Action<eSides>> zoneChangeDelegates;

        public void Init(ProcOpInitNexus nexus)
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

        protected void OnDisable()
        {
            GameController.active.SessionFinished -= SessionFinishedHandler;

            for (int i = 0; i < zoneTaskRecords.Count; ++i)
            {
                // Destroyed zones are skipped, since their core can no longer be reached.
                if(NullChecks.isNull(zoneTaskRecords[i].zone) == false)
                    zoneTaskRecords[i].zone.core.ZoneAllegianceChanged -= zoneChangeDelegates[i];
            }
        }


        private IEnumerator DelayedTaskCreation()
        {
            // Real-time seconds keep counting even while the game is paused, as the hints manager
            // does at scene start.
            yield return new WaitForSecondsRealtime(4f);

            var runParams = nexus.gmSetup.runParams;
            var stageDesc = nexus.gmSetup.stageDesc;
            
            // Shown as minor, major and total thresholds, such as "10 / 20 / 30".
            MissionTasksPanel.active.ShowVPGoals($"{runParams.VP_MinorVictory} / {runParams.VP_MajorVictory} / {runParams.VP_TotalVictory}");
            
            var vpZones = ProcOpGMZoneManager.active.vpZones;

            for (int i = 0; i < vpZones.Count; ++i)
                AddVPZoneTask(vpZones[i]);

            if (stageDesc.hasAdvanceCondition == false)
                yield break;
            
            var advanceTask = MissionTasksPanel.active.AddMissionTask("LS_MissionTask_WF_AdvanceCondition", "\n", stageDesc.advanceConditionLocID);

            advanceTask.SetState(eMissionTaskStatuses.Active, true);

            allMissionTasks.Add(advanceTask);
        }


        protected void AddVPZoneTask(PhaseVPZone vpZone)
        {
            // Depleted zones get no task and no subscription.
            if (vpZone.state == PhaseVPZone.eState.Depleted)
                return;

            var vpData = vpZone.vpData;
            L10NString locString;

            // Hold zones show the gain followed by the phase label, as in "+ 5/" and the label,
            // while take zones show only "+ 5".
            if (vpData.gainType == PhaseVPZoneData.eGainType.Hold)
                locString = new L10NString("LS_MissionTask_Hold_Specific", " ", vpZone.core.displayName, "\n", $"    + {vpData.EndPhaseGain}/", "LS_WFPhase");
            else
                locString = new L10NString("LS_MissionTask_Take_Specific", " ", vpZone.core.displayName, "\n", $"    + {vpData.EndPhaseGain}");

            var task = MissionTasksPanel.active.AddMissionTask(locString.items);

            allMissionTasks.Add(task);

            var taskRecord = new VPZoneTaskRecord(vpZone, task);

            zoneTaskRecords.Add(taskRecord);

            // The lambda reads vpZone.state when the event fires, so the handler always sees the
            // current state.
            Action<eSides> zoneAllegianceChangeDel = side => { ZoneStateChangedHandler(vpZone, vpZone.state, side); };

            zoneChangeDelegates.Add(zoneAllegianceChangeDel);

            vpZone.core.ZoneAllegianceChanged += zoneAllegianceChangeDel;

            // Sets the starting status without waiting for the first change of owner.
            ZoneStateChangedHandler(vpZone, vpZone.state, vpZone.core.allegiance.GetCurrentSide());
        }



        /// <summary>
        /// Does nothing for untracked zones or an Inactive state. Any other non-Active state marks
        /// the task inactive, and an Active zone is Completed when the active player holds it and
        /// Active otherwise.
        /// </summary>
        protected virtual void ZoneStateChangedHandler(PhaseVPZone vpZone, PhaseVPZone.eState state, eSides side)
        {
            var record = zoneTaskRecords.Find(r => r.zone == vpZone);

            if (record == null || state == PhaseVPZone.eState.Inactive)
                return;

            if (vpZone.state != PhaseVPZone.eState.Active)
            {
                record.missionTask.SetState(eMissionTaskStatuses.Inactive, true);

                return;
            }

            if (vpZone.core.allegiance.BelongsTo(GameQueries.activePlayer))
            {
                record.missionTask.SetState(eMissionTaskStatuses.Completed, true);
            }
            else
            {
                record.missionTask.SetState(eMissionTaskStatuses.Active, false);
            }
        }

        protected virtual void SessionFinishedHandler(eSessionEndType endType)
        {
            // Unsubscribes itself, so it handles only the first session end.
            GameController.active.SessionFinished -= SessionFinishedHandler;
        }
    }
}
