/*
 * Adds three fixed mission tasks. After scene post-setup it starts a coroutine that waits one
 * real-time second, adds a remaining-zones task, and refreshes it once per real-time second with
 * no end condition.
 */
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.Zones;
using System.Collections;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class MobDefMissionTaskManager : TaskManagerBase
    {
        MissionTask dynTask;

        protected override void AddMissionTasks()
        {
            missionTasks.Add(MissionTasksPanel.active.AddMissionTask("LS_MissionTask_MobDef_1"));
            missionTasks.Add(MissionTasksPanel.active.AddMissionTask("LS_MissionTask_MobDef_2"));
            missionTasks.Add(MissionTasksPanel.active.AddMissionTask("LS_MissionTask_MobDef_3"));
        }

        protected override void OnScenePostSetUp()
        {
            base.OnScenePostSetUp();
            StartCoroutine(TaskUpdate());
        }

        IEnumerator TaskUpdate()
        {
            var wfs = new WaitForSecondsRealtime(1);
            yield return wfs;

            dynTask = MissionTasksPanel.active.AddMissionTask("LS_MissionTask_Remaining");

            // The cast requires the active game mode to be a MobDefGameMode.
            MobDefGameMode gm = (MobDefGameMode)GameController.active.gameMode;

            while (true)
            {
                int maxZones = gm.parameters.maxSimulatenousZones;
                // Example: totalZonesCount 4 and maxSimulatenousZones 2 give maxUses 3; with one
                // zone used the task reads 2 / 3.
                int maxUses = gm.totalZonesCount + 1 - maxZones;
                int remaining = maxUses - MobDefZoneMonitor.active.zonesUsed;

                dynTask.SetLocIDs("LS_MissionTask_Remaining", ": ", remaining.ToString(), " / ", maxUses.ToString());

                yield return wfs;
            }
        }
    }
}
