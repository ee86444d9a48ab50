/*
 * Registers the single mission task shown for a meeting engagement, passing one string key to the
 * mission tasks panel and keeping the returned entry in missionTasks.
 */
using meldefen.Mapping.GPPoints;
using meldefen.Mapping.PropAreaConstruction;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.Navigation;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class MeetEngMissionTaskManager : TaskManagerBase
    {
        protected override void AddMissionTasks()
        {
            missionTasks.Add(MissionTasksPanel.active.AddMissionTask(new string[] { "LS_MissionTask_TakeAndHold" }));
        }
    }
}
