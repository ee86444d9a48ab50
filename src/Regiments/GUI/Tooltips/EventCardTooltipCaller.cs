/*
 * Collects event cards with their delay timers and drives the event card tooltip. Records are
 * added through AddCardRecord. Each frame the caller shows the shortest remaining time among
 * running timers on its own counter. On hover it hands its record list to EventCardTooltip, which
 * renders that same list. At Start the object switches itself off unless the game mode setup is a
 * warfare setup with event cards.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MoreLinq;
using meldefen.Localization;
using meldefen.Regiments.GameModes;

namespace meldefen.Regiments.GUI.Tooltips
{
    public class EventCardTooltipCaller : TooltipCallerBase
    {
        private static SceneSingletonAccessor<EventCardTooltipCaller> sa = new SceneSingletonAccessor<EventCardTooltipCaller>(false);
        public static EventCardTooltipCaller active => sa.instance;

        /// <summary>
        /// Pairs a card with the timer that delays it; a null timer means the card has no pending
        /// delay.
        /// </summary>
        public class DelayRecord
        {
            public EventCardParametersBase eventCard;
            public MBTimer timer;
        }

        // data
        List<DelayRecord> cardRecords;

        // buttons
        public GameObject delayCounterGO;
        public TMPro.TextMeshProUGUI delayCounter;

        protected MBTimer delayTimer;

        private void Awake()
        {
            // The list is created in Awake, so AddCardRecord works from any later point, including
            // other objects' Start.
            cardRecords = new List<DelayRecord>();
        }

        private void Start()
        {
            var wSetup = GameController.active.gmSetup as WarfareGameModeSetup;
            if (wSetup == null || wSetup.eventCards.IsNullOrEmpty())
            {
                // An inactive object gets no Update or pointer events, so the counter and the
                // tooltip stay hidden in other game modes.
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Records are only added and never removed here, so finished cards stay in the list and
        /// show as selected in the tooltip.
        /// </summary>
        public void AddCardRecord(EventCardParametersBase card, MBTimer delayTimer)
        {
            var record = new DelayRecord()
            {
                eventCard = card,
                timer = delayTimer
            };

            cardRecords.Add(record);
        }

        private void Update()
        {
            var anyTimersOn = cardRecords.Exists(r => r.timer != null && !r.timer.isDone);

            if (anyTimersOn)
            {
                delayCounterGO.SetActiveLazy(true);

                // Example: running timers with 90 s and 30 s left show the 30 s one; finished and
                // null timers are skipped.
                var miniumTimerLeftRecord = cardRecords
                    .Where(r => r.timer != null && !r.timer.isDone)
                    .MinBy(r => r.timer.timeLeft);

                delayCounter.text = miniumTimerLeftRecord.timer.GetTimeLeft_MinSecString();
            }
            else
            {
                delayCounterGO.SetActiveLazy(false);
            }
        }

        public override void ShowPopUp()
        {
            // The tooltip is suppressed while the input state is Attaching during a scene.
            if (GameQueries.isInScene && InputStateController.active.state == InputStateController.eInputState.Attaching)
            {
                // do not show in this state
                return;
            }

            EventCardTooltip.active.Show(cardRecords);
        }


        public override void HidePopUp()
        {
            // The guard lets hiding run when no tooltip exists in the scene.
            if (EventCardTooltip.active == null)
                return;

            EventCardTooltip.active.Hide();
        }
    }
}
