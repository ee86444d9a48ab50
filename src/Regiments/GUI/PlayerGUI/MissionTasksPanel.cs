/*
 * Lists on-screen mission tasks and keeps a blue-side victory point counter up to date. Each task
 * is created from a prefab under the layout transform and initialised with localisation IDs and
 * optional replacements. It stays in missionTasks until it is removed. The fadeable canvas group
 * starts hidden and fades in on the first add or when VP goals are shown. After ShowVPGoals, the
 * VP value is refreshed from VPBank once per real-time second.
 */
using meldefen.Fadeables;
using meldefen.Regiments.GameModes;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI
{
    public class MissionTasksPanel : MonoBehaviour
    {
        /// <summary>
        /// Scene-scoped singleton, so other code reaches the panel through active.
        /// </summary>
        public static MissionTasksPanel active => ia.instance;
        static SceneSingletonAccessor<MissionTasksPanel> ia = new SceneSingletonAccessor<MissionTasksPanel>();

        public GameObject taskPrefab;
        public Transform layoutTransform;

        public GameObject vpGoalsGO;
        public TextMeshProUGUI vpValue;
        public TextMeshProUGUI vpGoals;

        public IndependentFadeableCanvasGroup ifcg;

        public List<MissionTask> missionTasks;
        void Awake()
        {
            // Starts fully hidden without a fade, so the visibility check in AddMissionTask fades
            // it in on the first add.
            ifcg.ForceSwitch(false);
            vpGoalsGO.SetActive(false);
            missionTasks = new List<MissionTask>();
        }

        public MissionTask AddMissionTask(params string[] taskLocID)
        {
            // The params form passes no replacements. For example, AddMissionTask("a", "b")
            // creates one task from two IDs with null replacements.
            return AddMissionTask(taskLocID, null);
        }

        public MissionTask AddMissionTask(string[] taskLocID, string[][] replacements)
        {
            // Fades in only when hidden, so adding to an already shown panel does not restart the
            // fade.
            if (!ifcg.isVisible)
            {
                ifcg.FadeIn();
            }

            var go = Instantiate(taskPrefab, layoutTransform);
            var missionTask = go.GetComponent<MissionTask>();

            missionTask.Init(taskLocID, replacements);
            missionTasks.Add(missionTask);
            return missionTask;
        }

        public void RemoveMissionTask(MissionTask missionTask)
        {
            // Throws instead of ignoring an unknown task, so a second removal of the same task
            // fails loudly.
            if (!missionTasks.Contains(missionTask))
            {
                throw new UnityException("MissionTasksPanel Exception: Removing non-existing mission task");
            }

            // The GameObject is destroyed first, and then its entry is dropped from the list.
            Destroy(missionTask.gameObject);
            missionTasks.Remove(missionTask);
        }

        public void ShowVPGoals(string vpGoalsStr)
        {
            vpGoalsGO.SetActive(true);
            ifcg.FadeIn();
            // Writes the value at once, so the text is correct before the first coroutine tick.
            vpValue.text = VPBank.active.BlueVPs.ToString();

            // Stops any running refresh, and any other coroutine on this behaviour, so repeated
            // calls leave a single loop.
            StopAllCoroutines();
            StartCoroutine(VPUpdate());
        }

        IEnumerator VPUpdate()
        {
            // Realtime waits keep the counter ticking when the time scale is changed or zero. The
            // loop has no exit of its own.
            WaitForSecondsRealtime wfs = new WaitForSecondsRealtime(1f);
            while (true)
            {
                vpValue.text = VPBank.active.BlueVPs.ToString();
                yield return wfs;
            }
        }
    }
}
