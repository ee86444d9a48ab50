/*
 * Shows the event cards a caller passes in and refreshes a countdown for each card every frame.
 * Card visuals, timer objects and timer texts are matched to records by list index, so record i
 * drives slot i of all three lists. A card whose timer is missing or finished is drawn selected
 * and shows no timer.
 */
using System.Collections.Generic;
using meldefen.Localization;
using meldefen.Regiments.GameModes;

namespace meldefen.Regiments.GUI.Tooltips
{
    public class EventCardTooltip : TooltipBase
    {
        private static SceneSingletonAccessor<EventCardTooltip> sa = new SceneSingletonAccessor<EventCardTooltip>(false);
        public static EventCardTooltip active => sa.instance;

        // params
        public List<EventCardVisuals> eventCardVisuals;

        // data
        List<EventCardTooltipCaller.DelayRecord> cardRecords;

        // buttons
        public List<UnityEngine.GameObject> timerGOs;
        public List<TMPro.TextMeshProUGUI> timerTexts;

        public void Show(List<EventCardTooltipCaller.DelayRecord> eventCards)
        {
            base.Show();
            // Keeps the caller's list object itself rather than a copy, so Update reads the
            // caller's current records.
            cardRecords = eventCards;

            // clear them all
            eventCardVisuals.ForEach(v => v.Hide());

            // and show the ones needed
            for (int i = 0; i < eventCards.Count; i++)
            {
                eventCardVisuals[i].Init(eventCards[i].eventCard);
            }
        }

        protected override void Update()
        {
            base.Update();

            // Before the first Show the list is still null, so only the base update runs.
            if (cardRecords.IsNullOrEmpty())
                return;

            for (int i = 0; i < cardRecords.Count; i++)
            {
                var record = cardRecords[i];

                // A null timer counts the same as a finished one.
                if (record.timer == null || record.timer.isDone)
                {
                    timerGOs[i].SetActiveLazy(false);
                    eventCardVisuals[i].SetSelected(true);
                }
                else
                {
                    timerGOs[i].SetActiveLazy(true);
                    // A running timer shows its remaining time in minutes and seconds, and the
                    // card is drawn unselected.
                    timerTexts[i].text = record.timer.GetTimeLeft_MinSecString();
                    eventCardVisuals[i].SetSelected(false);
                }
            }
        }
    }
}
