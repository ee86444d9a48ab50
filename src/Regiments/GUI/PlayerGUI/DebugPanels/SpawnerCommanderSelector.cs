/*
 * Debug panel control that cycles through every commander with keypad 7 and 9. It writes the
 * chosen commander's service and display names into a header and passes that commander to every
 * spawn action through the linked SpawnerSelector. Start takes a snapshot of the commander list
 * and begins on the active player's entry. Each step wraps around the ends of that snapshot.
 */
using UnityEngine;
using UnityEngine.UI;
using meldefen.Regiments.UserActions;

namespace meldefen.Regiments.GUI.PlayerGUI.DebugPanels
{
    public class SpawnerCommanderSelector : MonoBehaviour
    {
        public Text header;
        public SpawnerSelector spawnerSelectorController;

        /// <summary>
        /// Array copy taken once in Start, so commanders added later are not offered.
        /// </summary>
        Commanders.Commander[] commanders;
        int currentCommanderIndex;

        void Start()
        {
            commanders = GameQueries.commanders.ToArray();
            // Looked up in the same list the array was copied from, so this position matches the
            // snapshot.
            currentCommanderIndex = GameQueries.commanders.FindIndex(c => c == GameQueries.activePlayer);

            UpdateHeader();
            UpdateSpawnersCommander();
        }

        void Update()
        {
            if (Input.GetKeyUp(KeyCode.Keypad7))
            {
                SelectPrevious();
            }
            else if (Input.GetKeyUp(KeyCode.Keypad9))
            {
                SelectNext();
            }
        }

        private Commanders.Commander GetSelectedCommander()
        {
            return commanders[currentCommanderIndex];
        }

        public void SelectNext()
        {
            // Moves forward one place, then wraps: with 3 commanders at index 2, ++ gives 3 and
            // Repeat returns 0.
            currentCommanderIndex = Repeat(++currentCommanderIndex, commanders.Length);
            UpdateHeader();

            UpdateSpawnersCommander();
        }

        public void SelectPrevious()
        {
            currentCommanderIndex = Repeat(--currentCommanderIndex, commanders.Length);
            UpdateHeader();

            UpdateSpawnersCommander();
        }

        /// <summary>
        /// Wraps by a single step only: below zero goes to the last index, and at or past length
        /// goes to 0.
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
            header.text = commanders[currentCommanderIndex].serviceName + " - " + commanders[currentCommanderIndex].displayName;
        }

        private void UpdateSpawnersCommander()
        {
            // Every spawner gets the same commander, not only the selected one.
            spawnerSelectorController.SetAllSpawnersCommander(GetSelectedCommander());
        }
    }
}
