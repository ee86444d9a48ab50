/*
 * Registers one take-and-hold mission task by its string key in the mission tasks panel.
 */
using meldefen.Regiments.GUI.PlayerGUI;

namespace meldefen.Regiments.GameModes
{
    public class AtkMissionTaskManager : TaskManagerBase
    {
        protected override void AddMissionTasks()
        {
            missionTasks.Add(MissionTasksPanel.active.AddMissionTask(new string[] { "LS_MissionTask_TakeAndHold" }));
        }
    }
}
