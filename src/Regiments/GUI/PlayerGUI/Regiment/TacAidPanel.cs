/*
 * Shows the active player's tactical aids in a fixed row of eight slots created in Awake. A static
 * TaskForce event marks the panel dirty when an article is added to one of the active player's
 * task forces. The next Update then hides every slot and refills them in order from the article
 * instances of all task forces. The panel listens only while enabled, and since Awake does not
 * mark it dirty, nothing appears until the first addition.
 */
using meldefen.Regiments.Shopping;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    public class TacAidPanel : MonoBehaviour
    {
        public GameObject tacAidItemPrefab;

        protected bool hasChanges;

        public Transform layout;
        protected List<TacAidItem> items;

        public const int maxCapacity = 8;

        private static SceneSingletonAccessor<TacAidPanel> ia = new SceneSingletonAccessor<TacAidPanel>(false);
        public static TacAidPanel active { get { return ia.instance; } }

        void Awake()
        {
            layout.ClearChildren();
            items = new List<TacAidItem>();

            // All slots are built up front and hidden, so at most maxCapacity aids can ever be
            // shown.
            for (int i = 0; i < maxCapacity; i++)
            {
                var item = WPUtils.InstantiateUI(tacAidItemPrefab, layout, true).GetComponent<TacAidItem>();
                item.taVis.Hide();
                items.Add(item);
            }
        }

        void OnEnable()
        {
            TaskForce.TAArticleAdded += ArticleAddedHandler;
        }

        void OnDisable()
        {
            TaskForce.TAArticleAdded -= ArticleAddedHandler;
        }

        private void ArticleAddedHandler(TaskForce tf, TacAidArticleInstance tacAidArticleInst)
        {
            // Additions for other commanders are ignored.
            if (tf.commander == GameQueries.activePlayer)
            {
                hasChanges = true;
            }
        }

        void Update()
        {
            // The rebuild waits for Update, so several additions in one frame cause a single
            // refresh.
            if (hasChanges)
            {
                items.ForEach(i => i.taVis.Hide());

                var articles = GameQueries.activePlayer.taskForces
                                                 .Select(tf => tf.tacAidArticleInstances)
                                                 .ToFlatList();

                // Articles beyond the available slots are not shown.
                for (int i = 0; i < Mathf.Min(articles.Count, items.Count); i++)
                {
                    items[i].taVis.Show();
                    items[i].SetArticle(articles[i]);
                }

                hasChanges = false;
            }
        }
    }
}
