/*
 * Applies a hand of event cards, either at once or after a randomized delay. Setup copies the list
 * and calls EarlyApply on each card. Play then runs every card: immediate valid ones go straight
 * to Apply, and delayed ones are scheduled on persistent timers. Those timers are tracked in delay
 * records until they fire or the scene unloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using meldefen.Regiments.GUI;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.GUI.Tooltips;

namespace meldefen.Regiments.GameModes
{
	
	public class EventCardExecutor : SceneBehaviour
	{
		public static EventCardExecutor active => ia.instance;
		private static SceneSingletonAccessor<EventCardExecutor> ia = new SceneSingletonAccessor<EventCardExecutor>(false);

		public List<EventCardParametersBase> eventCards{get; protected set;}
		public List<EventCardParametersBase> appliedEventCards{get; protected set;}

		List<DelayEventRecord> delayRecords;
		
		public void Setup(List<EventCardParametersBase> eventCards){
			// Copied, so later changes to the caller's list don't alter the cards this executor
			// plays.
			this.eventCards = eventCards.ToList();
			appliedEventCards = new List<EventCardParametersBase>();

			delayRecords = new List<DelayEventRecord>();

			foreach(var card in eventCards){
				card.EarlyApply();
			}
		}

		public void Play(){
			if(!eventCards.IsNullOrEmpty()){
				foreach(var card in eventCards){
					ExecuteCard(card);
				}

				// Only the first card of the hand is removed from the card manager, and only after
				// all cards have run.
				RegManagerEventCards.active.RemoveCard(eventCards[0]);
			}
		}

		private void ExecuteCard(EventCardParametersBase eventCard){
			if(eventCard.delayApplication){
				ExecuteDelayed(eventCard.delay_Minutes.randomValue, eventCard);
			}else{
				if(eventCard.IsValidIngame()){
					EventCardTooltipCaller.active.AddCardRecord(eventCard, null);
					Apply(eventCard);
				}
			}
		}

		protected override void OnSceneUnloading(){
			base.OnSceneUnloading();
			// Pending delayed cards are dropped here: their timers are removed without the card
			// being applied.
			delayRecords.Where(r => r.timer != null).ForEach(r => {
				TimerManager.active.RemovePersistentTimer(r.timer);
			});
		}

		public MBTimer ExecuteDelayed(float delay_minutes, EventCardParametersBase card){
			// Minutes to seconds, then nudged in 15 s steps until no pending timer lies within 10
			// s; e.g. 120 s against a pending 125 s becomes 135 s.
			float rollDelay = delay_minutes * 60;

			while(delayRecords.Exists(r => Mathf.Abs(r.timer.interval - rollDelay) < 10f)){
				rollDelay += 15f;
			}

			var timer = TimerManager.active.GetPersistentTimer(rollDelay, "Eventcard");
			timer.Start();
			timer.TimerElapsed_Tgtd += TimerElapsedHandler;

			var record = new DelayEventRecord(card, timer);
			delayRecords.Add(record);

			EventCardTooltipCaller.active.AddCardRecord(card, timer);

			return timer;
		}

		protected virtual void TimerElapsedHandler(MBTimer timer){
			
			var record = delayRecords.Find(r => r.timer == timer);
			var eventCard = record.eventCard;

			// Validity is checked when the timer fires, not when it was scheduled; an invalid card
			// only triggers the invalid announcement.
			if(eventCard.IsValidIngame()){
				Apply(eventCard);

				AnnouncerPanel.active.AddMessage(eAnnouncementType.Important, "LS_EventCards_Announcement");
			}else{
				AnnouncerPanel.active.AddMessage(eAnnouncementType.Important, "LS_EventCards_InvalidAnnouncement");
			}
			
			TimerManager.active.RemovePersistentTimer(timer);
			delayRecords.Remove(record);
		}

		private void Apply(EventCardParametersBase eventCard){
			eventCard.Apply();
			appliedEventCards.Add(eventCard);
		}

		public class DelayEventRecord
		{
			public EventCardParametersBase eventCard;
			public MBTimer timer;

			public DelayEventRecord(EventCardParametersBase eventCard, MBTimer timer){
				this.eventCard = eventCard ?? throw new ArgumentNullException(nameof(eventCard));
				this.timer = timer ?? throw new ArgumentNullException(nameof(timer));
			}
		}
	}
}
