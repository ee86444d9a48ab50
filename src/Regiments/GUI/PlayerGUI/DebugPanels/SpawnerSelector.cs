/*
 * Debug control that cycles through the SpawnUserAction components under the active player's
 * object with keypad 4 and 6. It shows the chosen spawner's display name and hands that spawner to
 * the item selector. The other spawner panels work through it: SpawnerPanel switches spawners on
 * or off, and the commander selector sets the commander on all of them. Selecting a spawner always
 * clears every active flag first, so at most one spawner ends up active.
 */
using meldefen.Regiments.Commanders;
using UnityEngine;
using UnityEngine.UI;
using meldefen.Regiments.UserActions;

namespace meldefen.Regiments.GUI.PlayerGUI.DebugPanels
{
    public class SpawnerSelector : MonoBehaviour
    {
        SpawnUserAction[] _spawnActions;
        /// <summary>
        /// Gathered on first read and then cached, so spawners added to the player afterwards are
        /// not included.
        /// </summary>
        SpawnUserAction[] spawnActions
        {
            get
            {
                if (_spawnActions == null)
                {
                    _spawnActions = GameQueries.activePlayer.GetComponentsInChildren<SpawnUserAction>();
                }

                return _spawnActions;
            }
        }

        /// <summary>
        /// Defaults to 0, so the first spawner found is selected at start.
        /// </summary>
        int currentSpawnerIndex;
        public Text header;
        public SpawnerItemSelector itemsController;

        void Start()
        {
            UpdateHeader();
            // Gives the item selector its spawner before any item key can be used.
            SetSpawnItems();
        }

        void Update()
        {
            if (Input.GetKeyUp(KeyCode.Keypad4))
            {
                SelectPrevious();
            }
            else if (Input.GetKeyUp(KeyCode.Keypad6))
            {
                SelectNext();
            }
        }

        private SpawnUserAction GetSelectedSpawner()
        {
            return spawnActions[currentSpawnerIndex];
        }

        public void SelectNext()
        {
            currentSpawnerIndex = Repeat(++currentSpawnerIndex, spawnActions.Length);
            UpdateHeader();
            SetSpawnItems();

            // Moves the active flag to the newly selected spawner.
            SetSelectedSpawnerActive();
        }

        public void SelectPrevious()
        {
            currentSpawnerIndex = Repeat(--currentSpawnerIndex, spawnActions.Length);
            UpdateHeader();
            SetSpawnItems();

            SetSelectedSpawnerActive();
        }

        public void SetSelectedSpawnerActive()
        {
            // Clearing every flag first leaves exactly the selected spawner active.
            SetAllSpawnersInactive();

            GetSelectedSpawner().isActive = true;
        }

        public void SetAllSpawnersInactive()
        {
            foreach (var spawner in spawnActions)
            {
                spawner.isActive = false;
            }
        }

        /// <summary>
        /// Applies to all spawners, so a commander chosen once stays in place when the spawner
        /// selection changes.
        /// </summary>
        public void SetAllSpawnersCommander(Commander commander)
        {
            foreach (var spawner in spawnActions)
            {
                spawner.commander = commander;
            }
        }

        /// <summary>
        /// Single-step wrap: -1 becomes the last index, and length becomes 0.
        /// </summary>
        private int Repeat(int index, int length)
        {
            if (index < 0)
            {
                return length - 1;
            }
            else if (index >= length)
            {
                return 0;
            }
            else
            {
                return index;
            }
        }

        private void UpdateHeader()
        {
            header.text = spawnActions[currentSpawnerIndex].displayName;
        }

        private void SetSpawnItems()
        {
            itemsController.SetItems(GetSelectedSpawner());
        }
    }
}
