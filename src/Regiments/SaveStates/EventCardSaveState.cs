/*
 * Stores the event-card deck as GUID strings, split into the dealt hand and the undealt rest. Init
 * deals a fresh hand from campaign cards, Save reads both lists from the active card manager, and
 * Load passes this state back to that manager.
 */
using meldefen.Regiments.GameModes;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.SaveStates
{
	[Serializable]
	public class EventCardSaveState : SaveStateBase
	{
		//dealt phaseCards, so the ones in the hand
		public List<string> cardHand;
		//undealt phaseCards
		public List<string> undealtCards;

		public EventCardSaveState()
		{
			cardHand = new List<string>();
			undealtCards = new List<string>();
		}

		public void Init(List<EventCardParametersBase> eventCards)
		{
			// Dealing works on a copy, so the caller's list is not the one passed to DealHand;
			// whatever the copy holds after dealing is stored as undealt.
			var activeEventCards = eventCards.ToList();
			var dealtCards = RegManagerEventCards.DealHand(activeEventCards);
			undealtCards = activeEventCards.Select(c => GUIDManager.SOtoGuid(c)).ToList();
			cardHand = dealtCards.Select(c => GUIDManager.SOtoGuid(c)).ToList();
		}

		public void Save()
		{
			cardHand = RegManagerEventCards.active.cardHand.Select(c => GUIDManager.SOtoGuid(c)).ToList();
			undealtCards = RegManagerEventCards.active.undealtCards.Select(c => GUIDManager.SOtoGuid(c)).ToList();
		}

		public void Load()
		{
			if (RegManagerEventCards.active != null)
				RegManagerEventCards.active.Init(this);
		}
	}
}
