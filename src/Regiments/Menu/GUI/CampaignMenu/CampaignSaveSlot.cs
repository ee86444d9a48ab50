/*
 * Shows one save slot's summary and routes clicks on it into the campaign menu. Init fetches the
 * slot's record from the save manager, points the tooltip at its rules data and subscribes to
 * record changes and to the clear button's decision. Each change rebuilds the click listener and
 * labels through SlotRecordChangedHandler. ClearLabels puts placeholder text everywhere, and
 * UpdateLabels starts from that before filling in either an invalid-save notice or the operation,
 * phase, stage and difficulty. A click opens campaign selection for a slot with no operation, or
 * the phase list for a slot with one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

using meldefen.Regiments.SaveStates;
using meldefen.Localization;
using meldefen.Regiments.GUI.Tooltips;
using meldefen.Regiments.GameModes;


namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    /// <summary>
    /// Contains display of a given save slot, has the on-click button.
    /// </summary>
    public class CampaignSaveSlot : MonoBehaviour
    {
        public L10NTextReplacer slotLabel;
        public Image diffLevel;
        public L10NTextReplacer opLabel;
        public L10NTextReplacer timeLabel;
        public L10NTextReplacer stageLabel;
        public L10NTextReplacer descLabel;
        public Color invalidSlotTextColor = Color.red;
        public SaveSlotTooltipCaller tooltipCaller;
        public Button button;

        public ClearSlotButton clearButton;

        public Image highlight;
        public Color completionCol;
        public Color failCol;

        [Space(10f)]
        public Sprite invalidSaveSprite;

        /// <summary>
        /// Set by Init and used for the labels, the click route and error logging.
        /// </summary>
        eSaveSlot slot;

        WarfareSaveSlotRecord slotRecord;
        
        /// <summary>
        /// The description's original colour, captured in Awake before Init runs and restored by
        /// ClearLabels.
        /// </summary>
        Color bkpColor;


        void Awake()
        {
            bkpColor = descLabel.text.color;
        }

        public void Init( eSaveSlot slot )
        {
            this.slot = slot;
            this.slotRecord = WarfareSaveManager.active.GetSlot( slot );

            if ( slotRecord == null )
            { 
                tooltipCaller.Setup( null );
                SlotRecordChangedHandler();

            }
            else
            {
                tooltipCaller.Setup( slotRecord.campSaveState.advRulesData );
                SlotRecordChangedHandler();
                // Unsubscribing first keeps a single handler when Init runs again for the same
                // record.
                slotRecord.SaveSlotRecordChanged -= SlotRecordChangedHandler;
                slotRecord.SaveSlotRecordChanged += SlotRecordChangedHandler;
            }


            clearButton.Init( slot );
            // The clear button's decision event uses the same remove-then-add pattern.
            clearButton.OnDecision -= ClearButtonHandler;
            clearButton.OnDecision += ClearButtonHandler;
        }

        private void OnDisable()
        {
            if ( slotRecord != null ) // for play the session over menu
            {
                slotRecord.SaveSlotRecordChanged -= SlotRecordChangedHandler;
            }
            
            if ( clearButton != null ) 
            {
                clearButton.OnDecision -= ClearButtonHandler;
            }
        }

        private void ClearButtonHandler( bool decision, eSaveSlot slot )
        {
            // Clears the record of the slot passed with the event, fetched again from the save
            // manager rather than taken from the stored slotRecord.
            WarfareSaveManager.active.GetSlot( slot ).Clear( true );
        }

        void SlotRecordChangedHandler()
        {
            // The listener is removed every time, so at most one click listener is attached, and
            // none when the slot is missing or invalid.
            button.onClick.RemoveListener( ClickHandler );

            if ( slotRecord == null || !slotRecord.isValidSlot )
            {
                // Disabling the Button component stops clicks while the slot stays visible.
                button.enabled = false;
            }
            else
            {
                button.enabled = true;
                button.onClick.AddListener( ClickHandler );
            }

            if ( slotRecord == null )
            {
                ClearLabels();
            }
            else
            {
                try
                {
                    UpdateLabels();
                }
                catch ( System.Exception e )
                {
                    // Logs which slot failed before the exception is thrown on.
                    Debug.LogError( $"SlotLabelsException: Slot {slot}" );
                    throw e;
                }
            }
        }

        void ClearLabels()
        {
            // Only the number is shown as the slot label in the placeholder state.
            slotLabel.SetID( SaveUtils.slotToInt( slot ).ToString() );
            // Placeholder dashes are passed through SetID in the same way as a key.
            opLabel.SetID( " ----- " );
            timeLabel.SetID( " ----- " );
            stageLabel.SetID( " ----- " );
            descLabel.SetID( " ----- " );
            diffLevel.enabled = false;

            // Undoes any earlier colouring of the description.
            descLabel.text.color = bkpColor;

            // The tooltip shows only for a valid slot with an operation, where UpdateLabels turns
            // it back on.
            tooltipCaller.gameObject.SetActive( false );

            // The clear button is hidden when there is no record, or for a record that is both empty and valid.
            clearButton.gameObject.SetActive( slotRecord != null && ( slotRecord.isEmptySlot == false || slotRecord.isValidSlot == false ) );

            highlight.enabled = false;
        }

        void UpdateLabels()
        {
            // Starts from the placeholder state, so fields not set below keep their dashes.
            ClearLabels();

            // An invalid slot shows the invalid sprite in invalidSlotTextColor. A load failure
            // takes precedence over a version mismatch, and if neither flag is false the
            // placeholders stay.
            if ( !slotRecord.isValidSlot )
            {
                diffLevel.enabled = true;
                diffLevel.sprite = invalidSaveSprite;
                diffLevel.color = invalidSlotTextColor;
                
                if ( !slotRecord.isLoadedCorrectly )
                {
                    descLabel.SetID( "LS_Loading_Corrupted" );
                    return;
                }

                if ( !slotRecord.isMatchingVersion )
                {
                    descLabel.SetID( "LS_Loading_WrongVersion" );
                    return;
                }
            }
            else if ( NullChecks.isNotNull( slotRecord.campDesc ) )
            {
                // phaseProgress counts from 0 and is shown plus one.
                int phase = slotRecord.campSaveState.phaseProgress;

                WarfareCampaignDescriptor opDesc = slotRecord.campDesc;
                // Only the descriptor index is clamped. With four phase descriptors and
                // phaseProgress 4, the time string of descriptor 3 is used.
                WarfarePhaseDescriptor phaseDesc = opDesc.phaseList.phaseDescs[ Mathf.Min( phase, opDesc.phaseList.phaseDescs.Count - 1 ) ];
                // When the adjusted save has no stage save, the source phase save at the same
                // index is used instead.
                PhaseSaveState saveForStage = slotRecord.adjPhaseSaves[ phase ];

                if ( saveForStage.stageSave == null )
                {
                    saveForStage = slotRecord.srcPhaseSaves[ phase ];
                }

                // The stage descriptor is looked up by the GUID stored in the stage save.
                WarfareStageDescriptor stageDesc = GUIDManager.GuidToSO<WarfareStageDescriptor>( saveForStage.stageSave.stageDescGUID );

                opLabel.SetID( opDesc.operationNameLocID );

                // A finished operation gets a highlight coloured failCol on defeat and
                // completionCol on any other result, and its time label points to the results
                // instead of naming the phase.
                if ( slotRecord.campSaveState.isFinished )
                {
                    highlight.enabled = true;
                    highlight.color = slotRecord.campSaveState.result == eOpResult.Defeat ? failCol : completionCol;

                    timeLabel.SetID( "LS_WF_ToResults" );
                }
                else
                {
                    timeLabel.SetID( "LS_WFPhase", " ", ( phase + 1 ).ToString(), "\n", phaseDesc.timeString );
                }

                stageLabel.SetID( "LS_WFStage", " ", ( saveForStage.stageID + 1 ).ToString(), "\n", stageDesc.locID );
                descLabel.SetID( opDesc.operationDescLocID );

                diffLevel.enabled = true;
                diffLevel.sprite = GlobalIcons.active.GetDifficultySprite( slotRecord.campSaveState.difficulty );

                tooltipCaller.gameObject.SetActive( true );
            }
        }

        void ClickHandler()
        {
            // A record without an operation descriptor goes to campaign selection with this record
            // as the current slot; otherwise the phase list opens for this slot.
            if ( NullChecks.isNull( slotRecord.campDesc ) )
            {
                FadeGroupTransitionManager.active.TransitionTo( eCanvasMarkers.CampaignSelection );
                CampaignSelection.active.SetCurrentSlot( slotRecord );
            }
            else
            {
                FadeGroupTransitionManager.active.TransitionTo( eCanvasMarkers.CampaignPhases );
                CampaignMenuPhasesList.active.InitPhases( slot );
            }
        }
    }
}
