/*
 * Pool of tactical aid entries under this transform. CreateTacAidButtons hides every entry, grows
 * the pool to the article count, then shows and fills the first entries in article order. Entries
 * are never destroyed; spare ones stay hidden for reuse.
 */
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    public class TacAidItemsList : MonoBehaviour
    {
        public GameObject tacAidItemPrefab;
        protected System.Collections.Generic.List<RegInfoTacAidItem> items;

        void Awake()
        {
            items = new System.Collections.Generic.List<RegInfoTacAidItem>();
            // Removes any children placed in the scene so that only pooled entries live here.
            transform.ClearChildren();
            Clear();
        }

        public void CreateTacAidButtons(TaskForceParameters tfParams, float upScale = 1f)
        {
            Clear();
            Expand(tfParams.tacAidArticles.Count);
            for (int i = 0; i < tfParams.tacAidArticles.Count; i++)
            {
                var article = tfParams.tacAidArticles[i];
                // Scale is set on every fill, so an entry reused by another card takes that card's
                // scale.
                items[i].transform.localScale = Vector3.one * upScale;
                items[i].taVis.Show();
                items[i].SetArticle(article);
            }
        }

        public void Clear()
        {
            for (int i = 0; i < items.Count; i++)
            {
                items[i].taVis.Hide();
            }
        }

        protected void Expand(int count)
        {
            // Zero or negative when the pool is already large enough, so nothing is added; with 3
            // entries and a count of 5, 2 are added.
            var itemsToAdd = count - items.Count;

            for (int i = 0; i < itemsToAdd; i++)
            {
                var newItem = WPUtils.InstantiateUI(tacAidItemPrefab, transform, true).GetComponent<RegInfoTacAidItem>();
                newItem.taVis.Hide();
                items.Add(newItem);
            }
        }
    }
}
