/*
 * Switches between three mutually exclusive panels according to the active player's selection. The
 * task-force panel shows when nothing is selected, the status panel shows for one platoon or a
 * refOnlySelection platoon, and the multi-select panel shows otherwise.
 */
using UnityEngine;

namespace meldefen.Regiments.GUI
{
    public class MainPanel : SceneBehaviour
    {
        public GameObject taskForcePanel;
        public GameObject statusPanel;
        public GameObject multiSelectPanel;

        Commanders.PlayerCommander player => GameQueries.activePlayer;

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();

            // Setup shows the task-force panel as the default without waiting for a selection
            // change.
            player.selection.OnSelectionChanged.AddListener(SelectionChangedHandler);
            taskForcePanel.SetActive(true);
            statusPanel.SetActive(false);
            multiSelectPanel.SetActive(false);
        }

        /// <summary>
        /// Unsubscribes on disable; OnEnable subscribes again once scene setup has run.
        /// </summary>
        private void OnEnable()
        {
            if (!isSetUpDone)
                return;
            player.selection.OnSelectionChanged.AddListener(SelectionChangedHandler);
            // Refreshing at once catches selection changes that happened while the panel was
            // disabled and unsubscribed.
            SelectionChangedHandler();
        }

        private void OnDisable()
        {
            player.selection.OnSelectionChanged.RemoveListener(SelectionChangedHandler);
        }


        void SelectionChangedHandler()
        {
            if (player.selection.Count == 0 && player.refOnlySelection.isNull())
            {
                taskForcePanel.SetActive(true);
                statusPanel.SetActive(false);
                multiSelectPanel.SetActive(false);
            }
            else if (player.selection.Count == 1 || player.refOnlySelection.isNotNull())
            {
                // A refOnlySelection platoon wins over a multiple selection: with three platoons
                // selected and a refOnlySelection set, the status panel is shown.
                taskForcePanel.SetActive(false);
                statusPanel.SetActive(true);
                multiSelectPanel.SetActive(false);
            }
            else
            {
                taskForcePanel.SetActive(false);
                statusPanel.SetActive(false);
                multiSelectPanel.SetActive(true);
            }
        }
    }
}
