/*
 * Owns a copy of a mission planner for this AI. SetMissionPlanner instantiates the copy and
 * attaches it. Scene setup starts it and then calls its planning step once per frame. Destruction
 * lets it finish. The planner has to be set before scene setup, or no planning coroutine starts.
 */
using System.Collections;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.SceneManagement;
using UnityEngine;

namespace meldefen.Regiments.AI.Skitter
{
    public class SkitterMissionEmitter : SkitterBase
    {

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (plannerInstance != null)
            {
                plannerInstance.OnFinish();
            }
        }

        public AbstractMissionPlanner plannerInstance { get; protected set; }
        public void SetMissionPlanner(AbstractMissionPlanner planner)
        {
            if (planner == null) { return; }
            // Instantiate clones the given planner, so the source object itself is never attached
            // or run.
            plannerInstance = Instantiate(planner);
            plannerInstance.AttachTo(skitter);
        }

        protected override void OnSceneSetUp() 
        {
            base.OnSceneSetUp();
            // Without a planner nothing is planned.
            if (plannerInstance == null) { return; }
            plannerInstance.OnStart();
            StartCoroutine(SwarmMissionLogic());
        }

        private IEnumerator SwarmMissionLogic()
        {
            while (true)
            {
                plannerInstance.OnPlanMissions();
                yield return null;
            }
        }
    }
}
