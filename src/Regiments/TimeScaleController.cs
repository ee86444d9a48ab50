/*
 * Drives Time.timeScale for the scene: setup applies the start override to both Time.timeScale and
 * customTimeScale, each SceneUpdate writes 0 while paused or customTimeScale otherwise, and
 * unloading restores 1.
 */
using UnityEngine;

namespace meldefen.Regiments
{
    public class TimeScaleController : SceneBehaviour
    {
        private static SceneSingletonAccessor<TimeScaleController> ia = new SceneSingletonAccessor<TimeScaleController>();
        public static TimeScaleController active => ia.instance;

        public float customTimeScale = 1;





        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            this.customTimeScale = Time.timeScale = GLOBALOVERRIDES.START_TIME_SCALE;
        }


        protected override void OnSceneUnloading()
        {
            base.OnSceneUnloading();
            Time.timeScale = 1;
        }

        protected override void SceneUpdate()
        {
            // Pausing never changes customTimeScale, so the chosen speed returns on unpause.
            if (PauseManager.active.isPaused)
            {
                Time.timeScale = 0;
                return;
            }

            Time.timeScale = customTimeScale;
        }
    }

}
