/*
 * Runs the event-card hand on the regiment manager panel. Init rebuilds the hand and the undealt
 * pile from saved GUIDs and deals a new hand if none was saved. It then drives the selection
 * state, the card visuals and the question header. When the phase save changes, cards that are no
 * longer valid are swapped for backupCard. GetPhaseCardSet turns the current selection into the
 * cards to activate, and in bad-luck mode it adds an extra card on even phases. RemoveCard takes a
 * card out and deals a fresh hand once the hand is empty. cardHand and undealtCards must be set by
 * Init before the other methods are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Localization;
using meldefen.Regiments.Menu.GUI.CampaignMenu;
using meldefen.Regiments.SaveStates;
using MoreLinq;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace meldefen.Regiments.GameModes
{
    public class RegManagerEventCards : MonoBehaviour
    {
        public static RegManagerEventCards active => ia.instance;
        public L10NTextReplacer questionHeader;
        public Button returnButton;
        public Button returnButton2;
        public GameObject extraHint;
        
        /// <summary>
        /// An index into cardHand, where -1 means nothing is selected.
        /// </summary>
        private int selectedCardID = -1;
        public EventCardParametersBase selectedCard {
            get {
                // Gives null for -1, for an index past the end, or for an empty hand, so callers
                // must allow for no selection.
                if (selectedCardID < 0 || selectedCardID >= cardHand.Count || cardHand.IsNullOrEmpty())
                    return null;
                return cardHand[selectedCardID];
            }
        }
        
        private EventCardSaveState saveState;
        
        private eEventCardMode cardMode;

        /// <summary>
        /// Copied from the advanced rules in Init, and when set, GetPhaseCardSet adds a bad-luck
        /// card on even phases.
        /// </summary>
        private bool badLuckMode;
        public List<EventCardController> cardVisuals;
        public List<EventCardParametersBase> cardHand;
        public List<EventCardParametersBase> undealtCards;
        
        /// <summary>
        /// Used in two places: it replaces a hand card that fails IsValid, and it replaces a
        /// bad-luck draw that matches the selected card.
        /// </summary>
        public EventCardParametersBase backupCard;
        public Sprite VeiledCardSprite;

        /// <summary>
        /// The largest hand that can be dealt, and also the number of card visual slots that
        /// UpdateVisuals walks through.
        /// </summary>
        public const int handSize = 4;
        
        private List<EventCardParametersBase> badLuckCards;

        /// <summary>
        /// Localization keys for the question header, with one picked at random on each
        /// UpdateQuestion call, sorted by how many cards remain.
        /// </summary>
        private readonly string[] fullHandStrs = new[]{"LS_EventCards_Question_FullHand_1", "LS_EventCards_Question_FullHand_2"};
        private readonly string[] partialHandStrs = new[]{"LS_EventCards_Question_PartialHand_1", "LS_EventCards_Question_PartialHand_2", "LS_EventCards_Question_PartialHand_3"};
        private readonly string[] lastHandStrs = new[]{"LS_EventCards_Question_EmptyHand_1", "LS_EventCards_Question_EmptyHand_2"};
        private readonly string randomCard_Good = "LS_EventCards_Question_Random_Good";
        private readonly string randomCard_Bad = "LS_EventCards_Question_Random_Bad";

        
        /// <summary>
        /// Raised from Init and from ValidateHand whenever a card is replaced.
        /// </summary>
        public event Action EventCardsChanged;

        /// <summary>
        /// Handlers are added here and removed in OnDisable as matching pairs, so re-enabling the
        /// object does not attach them twice.
        /// </summary>
        private void OnEnable() {
            returnButton.onClick.AddListener(ReturnButtonHandler);
            returnButton2.onClick.AddListener(ReturnButtonHandler);
            RegimentManager.active.PhaseSaveChanged += PhaseSaveChangedHandler;
        }

        private void OnDisable() {
            returnButton.onClick.RemoveListener(ReturnButtonHandler);
            returnButton2.onClick.RemoveListener(ReturnButtonHandler);
            RegimentManager.active.PhaseSaveChanged -= PhaseSaveChangedHandler;
        }

        public void Init(EventCardSaveState saveState) {
            // Reads the campaign parameters and advanced rules from the active WarfareInitNexus
            // setup.
            Init(saveState, WarfareInitNexus.active.gmSetup.campDesc.wfParameters, WarfareInitNexus.active.gmSetup.advRulesData);
        }
        public void Init(EventCardSaveState saveState, WarfareParameters wfParams, AdvancedRulesData ard) {
            cardMode = ard.EventCardMode;
            this.saveState = saveState;
            badLuckMode = ard.BadLuck;

            badLuckCards = wfParams.badLuckCards;
            // Saved GUIDs are turned back into card assets, and new lists are built here, so the
            // saved state's own lists are not the ones edited later.
            undealtCards = saveState.undealtCards.Select(c => GUIDManager.GuidToSO<EventCardParametersBase>(c)).ToList();
            cardHand = saveState.cardHand.Select(c => GUIDManager.GuidToSO<EventCardParametersBase>(c)).ToList();

            // An empty saved hand means this is a fresh start, so cards are dealt from the undealt
            // pile, which also removes them from it.
            if (cardHand.IsNullOrEmpty()) { //Init Hand
                cardHand = DealHand(undealtCards);
            }

                // This runs in both cases, after the hand was restored or freshly dealt.
                ClearSelection();
                extraHint.SetActive(true);
                // In Random mode the first card is chosen automatically and the player does not
                // pick. OnCardSelected also hides the extraHint that was just shown.
                if(cardMode == eEventCardMode.Random)
                    OnCardSelected(0);
                EventCardsChanged?.Invoke();
                UpdateVisuals();
                UpdateQuestion();
        }

        private void ReturnButtonHandler() {
            ClearSelection();
            RegimentManagerPanel.active.SetView(RegimentManagerPanel.eViewState.Manager);
        }

        private void PhaseSaveChangedHandler() {
            ValidateHand();
        }

        /// <summary>
        /// The list always starts with selectedCard, which can be null if nothing is selected.
        /// </summary>
        public List<EventCardParametersBase> GetPhaseCardSet() {
            List<EventCardParametersBase> cardsBeingActivated = new List<EventCardParametersBase>();
            cardsBeingActivated.Add(selectedCard);
            // Bad luck applies only on even phase IDs, so phase 2 gets an extra card and phase 3
            // does not.
            if (badLuckMode && (RegimentManager.active.phaseID % 2 == 0)) {
                EventCardParametersBase badLuckCard = badLuckCards.GetRandom();
                // A draw that matches the selected card is replaced by backupCard, so the set
                // still grows by one entry.
                if (badLuckCard != selectedCard) //Only adds Bad Luck Card if it's not conflicting. Otherwise backup card used.
                    cardsBeingActivated.Add(badLuckCard);
                else
                    cardsBeingActivated.Add(backupCard);
            }

            return cardsBeingActivated;
        }

        /// <summary>
        /// Makes three candidate hands, each holding the first handSize cards of a copy that has
        /// Shuffle called on it. It keeps the candidate with the lowest GetCardBalance value.
        /// </summary>
        public static List<EventCardParametersBase> DealHand(List<EventCardParametersBase> undealtCards) {
            List<EventCardParametersBase> deck = new List<EventCardParametersBase>();
            deck.Clear();
            // Caps the hand at the number of undealt cards. With 3 undealt cards the hand has 3,
            // and with none it is empty.
            int handSize = Math.Min(undealtCards.Count, RegManagerEventCards.handSize);
                var copy1 = undealtCards.ToList(); 
                copy1.Shuffle(); 
                copy1 = copy1.Take(handSize).ToList(); 
                var copy2 = undealtCards.ToList();
                copy2.Shuffle();
                copy2 = copy2.Take(handSize).ToList();
                var copy3 = undealtCards.ToList();
                copy3.Shuffle();
                copy3 = copy3.Take(handSize).ToList();

            // Prefers the candidate whose positivity hints cancel out best. Hints of +2, −1, −1
            // and 0 score 0, while hints of +2, +1, 0 and −1 score 2.
            List<EventCardParametersBase> deckWithMinBalance = new List<List<EventCardParametersBase>>() {copy1, copy2, copy3}.MinBy(c => GetCardBalance(c)).ToList();

            List<EventCardParametersBase> chosenDeck = deckWithMinBalance;
            
            // ExplRemove is called on the list the caller passed in, so Init and RemoveCard act on
            // the undealtCards field itself.
            chosenDeck.ForEach(c => undealtCards.ExplRemove(c)); //Remove them from undealt stash

            return chosenDeck;
        }

        /// <summary>
        /// index must be valid for cardVisuals. All visuals are cleared first so that exactly one
        /// is shown as selected.
        /// </summary>
        public void OnCardSelected(int index) {
            selectedCardID = index;
            cardVisuals.ForEach(c => c.SetSelected(false));
            cardVisuals[index].SetSelected(true);
            extraHint.SetActive(false);
        }

        private void ClearSelection() {
            selectedCardID = -1;
            cardVisuals.ForEach(c => c.SetSelected(false));
        }

        /// <summary>
        /// Checks every hand card against the current phase save and the whole hand, replacing each
        /// failing card with backupCard in its slot.
        /// </summary>
        private void ValidateHand() {
            bool changeMade = false;
            for (int i = 0; i < cardHand.Count; i++) {
                EventCardParametersBase card = cardHand[i];
                if (!card.IsValid(RegimentManager.active.phaseSave,cardHand)) {
                    cardHand[i] = backupCard;
                    changeMade = true;
                }
            }

            // Listeners and visuals are refreshed only when at least one card was replaced.
            if (changeMade) {
                EventCardsChanged?.Invoke();
                UpdateVisuals();
            }
        }

        private static float GetCardBalance(List<EventCardParametersBase> cards) {
            // Taking the absolute value makes a hand leaning negative and one leaning positive by
            // the same amount score the same.
            return Mathf.Abs(cards.Sum(c => c.effectPositivity_Hint));
        }

        /// <summary>
        /// Slots past the end of the hand are hidden. In Random mode every card but the selected
        /// one is veiled; Selectable mode always passes true to Init.
        /// </summary>
        public void UpdateVisuals() {
            // Every index below handSize is read, so cardVisuals must have at least handSize
            // entries.
            for (int i = 0; i < RegManagerEventCards.handSize; i++) {
                if (i < active.cardHand.Count) {
                    var card = active.cardHand[i];
                    if (cardMode == eEventCardMode.Random && selectedCard != card) 
                        cardVisuals[i].Veil();
                    else 
                        cardVisuals[i].Init(card, cardMode == eEventCardMode.Selectable || selectedCard == card);
                }
                else {
                    cardVisuals[i].Hide();
                }
            }
        }

        /// <summary>
        /// In Random mode the selected card's hint sets the header. Otherwise, or with no card
        /// selected, the header depends on hand size: full, one or none left, or partial.
        /// </summary>
        public void UpdateQuestion() {
            // Each call picks a new random key from the chosen set, so the header can change even
            // when the hand has not.
            if (cardMode == eEventCardMode.Random && selectedCard != null) {
                questionHeader.SetID(selectedCard.effectPositivity_Hint >= 0 ? randomCard_Good : randomCard_Bad);
            }
            else if (active.cardHand.Count == RegManagerEventCards.handSize)
                questionHeader.SetID(fullHandStrs.GetRandom());
            else if (active.cardHand.Count <= 1)
                questionHeader.SetID(lastHandStrs.GetRandom());
            else {
                questionHeader.SetID(partialHandStrs.GetRandom());
            }
        }

        public void RemoveCard(EventCardParametersBase eventCard) {
            // After a card is removed the selection always resets. A hand emptied this way is
            // refilled from the undealt pile, or stays empty if the pile is empty too.
            cardHand.Remove(eventCard);
            ClearSelection();
            if (cardHand.IsNullOrEmpty()) {
                cardHand = DealHand(undealtCards);
            }
        }

        private static SingletonAccessor<RegManagerEventCards> ia = new SingletonAccessor<RegManagerEventCards>(true);
    }
}
