/*
 * Keeps a mission task line showing how many objective zones the defender holds out of the total.
 * After scene post setup it waits three real-time seconds, adds a hint task and an empty task, and
 * then rewrites the empty task every three real-time seconds for as long as the component runs.
 * Init must provide the nexus before that, since the count reads the defender side from it.
 */
using System.Collections;
using System.Linq;
using meldefen.Regiments.GUI.PlayerGUI;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class StatDefMissionTaskManager : SceneBehaviour
    {
        protected MissionTask missionTask;
        private StatDefInitNexus nexus;
        
        public void Init(StatDefInitNexus nexus)
        {
            this.nexus = nexus;
        }

        protected override void OnScenePostSetUp()
        {
            base.OnScenePostSetUp();
            StartCoroutine(TaskUpdate());
        }

        private IEnumerator TaskUpdate()
        {
            // Real-time waits are unaffected by time scale; one instance is reused for every wait.
            var wfs = new WaitForSecondsRealtime(3f);
            yield return wfs;
            MissionTasksPanel.active.AddMissionTask("LS_AnnouncerMessage_Hint_StatDef");
            this.missionTask = MissionTasksPanel.active.AddMissionTask("");
            while (true)
            {
                var mCount = StatDefGMZoneManager.active.objZones.Count();
                var mControlled = StatDefGMZoneManager.active.objZones
                    .Count(z => z.core.allegiance.BelongsTo(nexus.gmSetup.defender));

                // Parts are passed in order; with two of three objectives held, they are the
                // label, ": ", "2", " / ", "3".
                missionTask.SetLocIDs("LS_PostBattle_NodesControlled", ": ", mControlled.ToString(), " / ", mCount
                    .ToString());
                yield return wfs;
            }
        }
    }
}
