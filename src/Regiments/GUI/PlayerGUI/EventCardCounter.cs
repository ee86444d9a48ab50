/*
 * Shows the number of event cards once, after scene post set-up. The counter deactivates itself
 * outside a Warfare game mode setup or when there is at most one card, and the count is not
 * refreshed later.
 */
using meldefen.Regiments.GameModes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI
{
    public class EventCardCounter : SceneBehaviour
    {
        public TextMeshProUGUI counter;

        protected override void OnScenePostSetUp()
        {
            base.OnScenePostSetUp();
            if (GameController.active.gmSetup is WarfareGameModeSetup == false ||
                EventCardExecutor.active.eventCards.Count <= 1)
            {
                gameObject.SetActive(false);
                return;
            }
            counter.text = EventCardExecutor.active.eventCards.Count.ToString();
        }
    }
}
