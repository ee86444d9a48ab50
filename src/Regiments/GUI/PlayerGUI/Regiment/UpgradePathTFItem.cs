/*
 * Task force card for one level of an upgrade path. It shows that level's platoons, aids, type
 * logo and expander, and labels the card with a localized level text and the index. When a next
 * level exists, it shows an upgrade arrow with that level's price. A null task force hides the
 * content, the empty placeholder and the arrow.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    public class UpgradePathTFItem : TFItemBase
    {
        public GameObject upgradeArrowGO;
        public TextMeshProUGUI upgradePrice;

        [Space(5f)]
        public GameObject contentGO;
        public GameObject emptyGO;

        public void SetItem(TaskForceParameters tfParams, int lvlIndex)
        {
            // The override below sets no name, and Clear blanks it, so the level label written
            // next is the only name text.
            SetItem(tfParams);

            // For example, index 2 gives the localized level text, a space, then "2".
            tfName.SetID("LS_TFLevel", " ", lvlIndex.ToString());
        }

        /// <summary>
        /// Replaces the base version instead of calling it, so the national flag stays cleared by
        /// Clear.
        /// </summary>
        public override void SetItem(TaskForceParameters tfParams)
        {
            if (tfParams == null)
            {
                contentGO.SetActiveLazy(false);
                emptyGO.SetActiveLazy(false);
                upgradeArrowGO.SetActiveLazy(false);
                return;
            }

            contentGO.SetActiveLazy(true);
            emptyGO.SetActiveLazy(false);
            Clear();

            platoonsList.CreatePlatoonButtons(tfParams, pltUpscale);
            tacAidsList.CreateTacAidButtons(tfParams, taUpscale);
            regimentIcon.sprite = tfParams.typeLogo;
            regimentIcon.color = regimentIconColor;
            expander.color = expanderColor;
            SetExpander(tfParams.pltArticles.Count);

            // With no next level the arrow is hidden; otherwise it shows the upgrade task force's
            // price.
            if (tfParams.upgradeTF == null)
            {
                upgradeArrowGO.SetActiveLazy(false);                
            }
            else
            {
                upgradeArrowGO.SetActiveLazy(true);
                upgradePrice.text = tfParams.upgradeTF.OP_price.ToString();
            }

        }
    }
}
