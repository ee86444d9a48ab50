/*
 * Shows one pooled item per platoon in the active player's selection. Items are created from a
 * prefab into two rows: 12 at set-up, and more whenever a selection is larger than the pool. The
 * pool never shrinks. On each selection change every item is cleared and hidden, and then the
 * first Count items are shown and bound to the selected platoons in order.
 */
using meldefen.Regiments.GUI.PlayerGUI.Regiment;
using meldefen.Regiments.Platoons;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI
{
    public class MultiSelectPanel : SceneBehaviour
    {
        public GameObject platoonItemPrefab;
        public Transform row1;
        public Transform row2;
        public int rowCapacity = 14;

        protected int row1Count;
        protected int row2Count;

        private List<MultiSelectPlatoonItem> itemPool;

        protected override void Awake()
        {
            base.Awake();

            // Removes whatever children the rows already hold in the scene before any pooled item
            // is created.
            row1.ClearChildren();
            row2.ClearChildren();
        }

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            // OnDestroy removes this listener, so the panel stops handling selection events once
            // it is gone.
            GameQueries.activePlayer.selection.OnSelectionChanged.AddListener(SelectionChangedHandler);

            itemPool = new List<MultiSelectPlatoonItem>();
            ExtendPool(12);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameQueries.activePlayer.selection.OnSelectionChanged.RemoveListener(SelectionChangedHandler);
        }

        void SelectionChangedHandler()
        {
            PlatoonsList selection = GameQueries.activePlayer.selection;
            // Grows the pool first so that indexing up to selection.Count below stays in range.
            ExtendPool(selection.Count);

            for (int i = 0; i < itemPool.Count; i++)
            {
                itemPool[i].platoon = null;
                itemPool[i].piVis.Hide();
            }

            // For example, with 3 platoons selected and a pool of 12, items 0 to 2 are shown and 9
            // stay hidden.
            for (int i = 0; i < selection.Count; i++)
            {
                itemPool[i].piVis.Show();
                itemPool[i].SetPlatoon(selection.list[i]);
            }
        }

        void ExtendPool(int count)
        {
            // Starts at the current pool size, so a count that is not above it creates nothing.
            for (int i = itemPool.Count; i < count; i++)
            {
                // row1Count is incremented for every item created. With rowCapacity 14, the first
                // 14 items go to row1 and all later ones go to row2.
                var go = WPUtils.InstantiateUI(platoonItemPrefab, row1Count < rowCapacity ? row1 : row2);
                row1Count++;

                var item = go.GetComponent<MultiSelectPlatoonItem>();
                itemPool.Add(item);
            }
        }
    }
}
