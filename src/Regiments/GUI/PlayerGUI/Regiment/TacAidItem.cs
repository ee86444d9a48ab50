/*
 * Tactical aid button. SetArticle binds a TacAidArticleInstance and fills its name, icon and
 * tooltip, and a click selects it in BuyTacAidUserAction. Each frame the button is made
 * interactable only while input is allowed and the aid is available to the active player. A
 * coroutine started on enable rewrites the counter every 0.2 seconds of scaled game time, showing
 * either the remaining time or the price.
 */
using meldefen.Localization;
using meldefen.Regiments.GUI.Tooltips;
using meldefen.Regiments.UserActions;

using System.Collections;

using TMPro;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    public class TacAidItem : MonoBehaviour
    {
        public TacAidArticleInstance taAI;
        public bool hasTAI;

        //---

        public TacAidItemVisuals taVis;

        //---

        public bool isSelectedForBuying
           => BuyTacAidUserAction.instance.selectedItem == taAI;

        //---

        public Button button;

        //---

        public Color remainingTimeColor;
        public Color CPcostColor;

        //---

        const string DisabledString = "----";

        //---

        void OnEnable()
        {
            button.onClick.AddListener(ButtonClickHandler);
            StartCoroutine(UpdateIndication());
        }

        void OnDisable()
        {
            button.onClick.RemoveListener(ButtonClickHandler);
        }

        void Update()
        {
            // hasTAI is tested first, so taAI is not read before an article is bound.
            button.interactable = hasTAI && !InputStateController.active.isInputDisabled && taAI.IsAvailableFor(GameQueries.activePlayer);
        }

        //---

        public void SetArticle(TacAidArticleInstance taAI)
        {
            this.taAI = taAI;
            hasTAI = true;

            // Both loc IDs are passed with a newline between them, giving a two-line name.
            taVis.nameText.SetID(taAI.tacAidParameters.string1LocID, "\n", taAI.tacAidParameters.string2LocID);

            taVis.icon.sprite = taAI.tacAidParameters.icon;

            taVis.toolTip.taai = taAI;

            // Filling the counter here keeps it from showing a stale value until the next
            // coroutine tick.
            UpdateText();
        }

        //---

        void ButtonClickHandler()
        {
            BuyTacAidUserAction.instance.SetSelectedItem(taAI);
        }

        //---

        IEnumerator UpdateIndication()
        {
            while (true)
            {
                if (hasTAI)
                {
                    UpdateText();
                }

                yield return new WaitForSeconds(0.2f);
            }
        }

        void UpdateText()
        {
            if (!taAI.isReady)
            {
                // A force-disabled aid shows dashes in place of the remaining time.
                taVis.counterText.text = taAI.forceDisable ? DisabledString : TimerManager.TimeToString(taAI.timeLeft);
                taVis.counterText.color = remainingTimeColor;
            }
            else
            {
                taVis.counterText.text = taAI.price.ToString();
                taVis.counterText.color = CPcostColor;
            }
        }
    }
}
