/*
 * Sets the enabled state of the listed components when the scene is set up and flips it back as
 * the scene unloads.
 */
using System.Collections.Generic;
using UnityEngine;


namespace meldefen
{
    public class ToggleOnScene : GlobalBehaviour
    {
        public enum eMode { EnableOnScene, DisableOnScene }
        public eMode mode;

        public List<MonoBehaviour> stuffToEnableOnScene;

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            foreach (var m in stuffToEnableOnScene)
            {
                // EnableOnScene enables the list on setup and disables it on unload;
                // DisableOnScene does the reverse.
                m.enabled = mode == eMode.EnableOnScene;
            }
        }

        protected override void OnSceneUnloading()
        {
            base.OnSceneUnloading();
            foreach (var m in stuffToEnableOnScene)
            {
                m.enabled = mode == eMode.DisableOnScene;
            }
        }

    }
}
