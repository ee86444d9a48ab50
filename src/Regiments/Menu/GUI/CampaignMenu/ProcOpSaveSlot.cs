/*
 * Draws one procedural operation save slot in the slot menu and routes clicks on it. Init fetches
 * the slot record, sets up the tooltip and clear button, draws the labels once and subscribes to
 * the record's change event, so later changes redraw the slot through SlotRecordChangedHandler.
 * Each redraw resets the labels to placeholders and then fills them according to whether the
 * record is invalid, empty or in use. A click sends an empty slot to the run setup screen and an
 * occupied one to the phase list.
 */
using meldefen.Localization;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.GUI.Tooltips;
using meldefen.Regiments.SaveStates;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    public class ProcOpSaveSlot : MonoBehaviour
    {
        public L10NTextReplacer slotLabel;
        public Image diffLevel;
        public L10NTextReplacer opLabel;
        public L10NTextReplacer timeLabel;
        public L10NTextReplacer stageLabel;
        public L10NTextReplacer descLabel;
        public SaveSlotTooltipCaller tooltipCaller;
        public Button button;
        public ClearSlotButton clearButton;

        public Image highlight;
        public Color completionCol;
        public Color failCol;

        public Color invalidSlotTextColor = Color.red;

        [Space(10)]
        public Sprite invalidSaveSprite;

        private eSaveSlot slot;
        private ProcOpSaveSlotRecord slotRecord;
        private Color bkpColor;

        /// <summary>
        /// Saves the description text color from the prefab so that UpdateLabels can reset it on
        /// every redraw.
        /// </summary>
        void Awake()
        {
            bkpColor = descLabel.text.color;
        }

        public void Init(eSaveSlot slot)
        {
            this.slot = slot;
            slotRecord = ProcOpSaveManager.active.GetSlot(slot);
            tooltipCaller.Setup(slotRecord?.procOpSaveState.advRulesData);

            clearButton.Init(slot);
            clearButton.OnDecision += ClearButtonHandler;

            SlotRecordChangedHandler();
            // Unsubscribing first keeps a single subscription if Init runs again for the same
            // record.
            slotRecord.SaveSlotRecordChanged -= SlotRecordChangedHandler;
            slotRecord.SaveSlotRecordChanged += SlotRecordChangedHandler;
        }

        /// <summary>
        /// Drops the event subscriptions so a disabled slot no longer reacts to record changes or
        /// clear decisions.
        /// </summary>
        void OnDisable()
        {
            if (slotRecord != null)
                slotRecord.SaveSlotRecordChanged -= SlotRecordChangedHandler;

            if (clearButton != null)
                clearButton.OnDecision -= ClearButtonHandler;
        }

        /// <summary>
        /// Clears the record for the slot the button reports, fetching it again from
        /// ProcOpSaveManager.
        /// </summary>
        private void ClearButtonHandler(bool decision, eSaveSlot slot)
        {
            ProcOpSaveManager.active.GetSlot(slot).Clear(true);
        }

        //  Events
        private void SlotRecordChangedHandler()
        {
            // The listener is removed first and added back only for a valid slot, so an invalid
            // slot ends up with a disabled button and no handler.
            button.onClick.RemoveListener(ClickHandler);
            if (!slotRecord.isValidSlot)
            {
                button.enabled = false;
            }
            else
            {
                button.enabled = true;
                button.onClick.AddListener(ClickHandler);
            }

            UpdateLabels();
        }
        
        /// <summary>
        /// Every redraw starts from placeholders, so values from an earlier state never linger.
        /// </summary>
        private void UpdateLabels()
        {   
            //  Clear label settings
            slotLabel.SetID(slot.slotToInt().ToString());
            opLabel.SetID(" ----- ");
            timeLabel.SetID(" ----- ");
            stageLabel.SetID(" ----- ");
            descLabel.SetID(" ----- ");
            diffLevel.enabled = false;

            descLabel.text.color = this.bkpColor;

            tooltipCaller.gameObject.SetActive(false);

            // The clear button shows for any slot holding data and also for a corrupted or
            // mismatched one, so a broken save can still be cleared; only an empty, correctly
            // loaded, matching slot hides it.
            clearButton.gameObject.SetActive(
                !slotRecord.isEmptySlot
                || !slotRecord.isLoadedCorrectly 
                || !slotRecord.isMatchingVersion);

            highlight.enabled = false;

            //  Setup labels
            if (!slotRecord.isValidSlot)
            {
                // An invalid slot shows the invalid sprite tinted with invalidSlotTextColor;
                // corruption is reported before a version mismatch, and if neither flag is set the
                // placeholders remain.
                diffLevel.enabled = true;
                diffLevel.sprite = invalidSaveSprite;
                diffLevel.color = invalidSlotTextColor;

                if (!slotRecord.isLoadedCorrectly)
                {
                    descLabel.SetID("LS_Loading_Corrupted");
                    return;
                }

                if (!slotRecord.isMatchingVersion)
                {
                    descLabel.SetID("LS_Loading_WrongVersion");
                    return;
                }
            }
            else if(!slotRecord.isEmptySlot)
            {
                var phaseIndex = slotRecord.procOpSaveState.phaseProgress;
                var saveState = slotRecord.procOpSaveState;
                var dataSaveState = saveState.procOpRunData;
                var phaseList = dataSaveState.phaseList;
                // The descriptor index is clamped to the last entry, e.g. phaseProgress 5 with
                // five descriptors reads index 4; the phase save lookup on the next line uses the
                // raw index.
                var phaseDesc = phaseList.phaseDescs[Mathf.Min(phaseIndex, phaseList.phaseDescs.Count - 1)];
                var phaseSave = slotRecord.adjPhaseSaves[phaseIndex];
                var stageSave = phaseSave.stageSave;

                opLabel.SetID(dataSaveState.operationNameLocID);

                // A finished run tints the highlight by result, failCol for Defeat and
                // completionCol otherwise, and shows a results prompt in place of the phase
                // heading.
                if (slotRecord.procOpSaveState.isFinished)
                {
                    highlight.enabled = true;
                    highlight.color = slotRecord.procOpSaveState.result == eOpResult.Defeat
                        ? failCol
                        : completionCol;

                    timeLabel.SetID("LS_WF_ToResults");
                }
                else
                {
                    // Shows the one-based phase number, e.g. progress 1 as phase 2, with the
                    // descriptor's time on the next line.
                    timeLabel.SetID("LS_WFPhase", " ", (phaseIndex + 1).ToString(), "\n", phaseDesc.timeString);
                }

                stageLabel.SetID("NOT IMPLEMENTED");

                descLabel.SetID(dataSaveState.operationDescLocID);

                diffLevel.enabled = true;
                diffLevel.sprite = GlobalIcons.active.GetDifficultySprite(
                    slotRecord.procOpSaveState.difficulty);

                tooltipCaller.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// isEmptySlot is read at click time, so the route follows the record's current state
        /// rather than its state at Init.
        /// </summary>
        private void ClickHandler()
        {
            // An empty slot goes to setup for a new operation; one in use opens its phase list.
            if (slotRecord.isEmptySlot)
            {
                FadeGroupTransitionManager.active.TransitionTo(eCanvasMarkers.ProcOpSetup);
                ProcOpRunSetupPanel.active.SetCurrentSlot(slotRecord);
            }
            else
            {
                FadeGroupTransitionManager.active.TransitionTo(eCanvasMarkers.ProcOpPhases);

                ProcOpMenuPhasesList.active.InitPhases(slot);
            }
        }
    }
}
