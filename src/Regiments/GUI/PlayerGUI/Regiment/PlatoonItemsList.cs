/*
 * Lays out one button per platoon article of a task force, using a pool of RegInfoPlatoonItem
 * children that only grows. A build hides every pooled item and grows the pool to the article
 * count. It then scales, shows and fills the first items in article order, while the rest stay
 * hidden.
 */
using meldefen.Regiments.Commanders;

using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    public class PlatoonItemsList : MonoBehaviour
    {
        public GameObject platoonItemPrefab;

        protected List<RegInfoPlatoonItem> items;

        //---

        void Awake()
        {
            items = new List<RegInfoPlatoonItem>();

            // Children placed in the editor are removed so the pool starts empty; the Clear after
            // this therefore has nothing to hide.
            transform.ClearChildren();

            Clear();
        }

        //---

        public void CreatePlatoonButtons(TaskForceParameters tfParams, float upScale = 1f)
        {
            Clear();

            Expand(tfParams.pltArticles.Count);

            for (int i = 0; i < tfParams.pltArticles.Count; i++)
            {
                var pi = tfParams.pltArticles[i];

                items[i].transform.localScale = Vector3.one * upScale;

                items[i].piVis.Show();
                items[i].SetArticle(pi);
            }
        }

        public void Clear()
        {
            for (int i = 0; i < items.Count; i++)
            {
                items[i].piVis.Hide();
            }
        }

        //---

        protected void Expand(int count)
        {
            // Only the shortfall is created: with 3 pooled items and 5 articles, 2 are added. A
            // smaller count adds none.
            var delta = count - items.Count;
            for (int i = 0; i < delta; i++)
            {
                var item = WPUtils.InstantiateUI(platoonItemPrefab, transform, true);
                var pItem = item.GetComponent<RegInfoPlatoonItem>();
                pItem.piVis.Hide();

                items.Add(pItem);
            }
        }
    }
}
