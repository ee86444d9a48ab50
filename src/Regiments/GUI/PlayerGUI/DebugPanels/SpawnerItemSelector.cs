/*
 * Debug control that steps through the spawn objects of the SpawnUserAction last passed to
 * SetItems, using keypad 1 and 3. The selected index is stored on the spawner itself, so each
 * spawner keeps its own choice when the spawner selection changes. The header shows a 1-based
 * position, the count and the item's name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using meldefen.Regiments.UserActions;

namespace meldefen.Regiments.GUI.PlayerGUI.DebugPanels
{
    public class SpawnerItemSelector : MonoBehaviour
    {
        SpawnUserAction spawner;

        /// <summary>
        /// Reads the current spawner's list directly, so changes to that list show up here.
        /// </summary>
        List<UnityEngine.Object> spawnItems { get { return spawner.spawnObjects; } }

        public Text header;

        void Update()
        {
            if (Input.GetKeyUp(KeyCode.Keypad1))
            {
                SelectPrevious();
            }
            else if (Input.GetKeyUp(KeyCode.Keypad3))
            {
                SelectNext();
            }
        }

        public void SelectNext()
        {
            // Increments the spawner's own index, then wraps it to 0 past the last item.
            spawner.currentItemIndex = Repeat(++spawner.currentItemIndex, spawnItems.Count);
            UpdateHeader();
        }

        public void SelectPrevious()
        {
            spawner.currentItemIndex = Repeat(--spawner.currentItemIndex, spawnItems.Count);
            UpdateHeader();
        }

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
            // An empty list leaves the old header text untouched instead of indexing item 0.
            if (spawnItems.Count == 0) { return; }
            // Example: index 0 of 4 items gives "1/4: " followed by the first item's name.
            header.text = (spawner.currentItemIndex + 1).ToString() + "/" + spawnItems.Count.ToString() + ": " + spawnItems[spawner.currentItemIndex].name;
        }

        public void SetItems(SpawnUserAction selectedSpawner)
        {
            // Called by SpawnerSelector whenever its selection changes.
            spawner = selectedSpawner;
            UpdateHeader();
        }
    }
}
