/*
 * Debug panel that shows or hides all of its child objects when keypad 5 or F4 is pressed. Showing
 * it makes only the selected spawner active, and hiding it deactivates every spawner. Key presses
 * count only when the base DebugUserAction reports isAllowed and, outside the editor, when the
 * global override allows platoon spawners. The panel starts hidden because isActive defaults to
 * false.
 */
using meldefen.Regiments.UserActions;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.DebugPanels
{
    public class SpawnerPanel : DebugUserAction
    { 
        private bool isActive;

        public SpawnerSelector spawnerSelectorController;

        public Toggle plt1unitSpawnOverride;

        /// <summary>
        /// Scene-wide single instance, reached through active.
        /// </summary>
        private static SceneSingletonAccessor<SpawnerPanel> ia = new SceneSingletonAccessor<SpawnerPanel>(false);
        public static SpawnerPanel active { get { return ia.instance; } }

        protected override void Start()
        {
            base.Start();
            SetVisibility(isActive);
        }

        protected override void SceneUpdate()
        {
            base.SceneUpdate();

            // Both checks return before the key test, so in a build with the override off the keys
            // do nothing.
            if (isAllowed)
            {
                if (GLOBALOVERRIDES.active.allowPltSpawners == false &&
                    UnityEngine.Application.isEditor == false)
                {
                    return;
                }
            }
            else
            {
                return;
            }

            if (Input.GetKeyUp(KeyCode.Keypad5) || Input.GetKeyUp(KeyCode.F4))
            {
                isActive = !isActive;
                SetVisibility(isActive);
            }
        }

        private void SetVisibility(bool active)
        {
            // Only direct children are switched; the panel's own object is left as it is.
            foreach (Transform child in transform)
            {                
                child.gameObject.SetActive(active);
            }

            // Spawner activity follows visibility, so a hidden panel leaves no spawner active.
            if (active)
            {
                spawnerSelectorController.SetSelectedSpawnerActive();
            }
            else
            {
                spawnerSelectorController.SetAllSpawnersInactive();
            }
        }
    }
}
