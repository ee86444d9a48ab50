/*
 * Shows the phases of one save slot's operation as a list of reusable items, plus a results button
 * once the operation is finished. InitPhases reads the slot's record from the save manager, fills
 * the labels and wires the results button. It then lays out one PhaseSaveItem per adjusted phase
 * save, reusing items pooled in phaseSaves. A save slot's click starts the transition here and
 * then calls InitPhases through the static accessor.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using meldefen.Localization;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.Menu.GUI;
using meldefen.Regiments.SaveStates;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    /// <summary>
    /// Contains display of phases for a given campaign slot.
    /// </summary>
    public class CampaignMenuPhasesList : MonoBehaviour
    {
        private static SingletonAccessor<CampaignMenuPhasesList> ia = new SingletonAccessor<CampaignMenuPhasesList>( false );
        public static CampaignMenuPhasesList active => ia.instance;

        public L10NTextReplacer slotLabel;
        public L10NTextReplacer opLabel;
        public L10NTextReplacer descLabel;

        public Button toResultsButton;

        public OpResultsHeader resultsHeader;

        public GameObject phasePrefab;
        public Transform layout;

        private WarfareSaveSlotRecord slotRecord;

        /// <summary>
        /// Pool of phase items. It only grows, and items beyond the current record's count stay
        /// inactive.
        /// </summary>
        public List<PhaseSaveItem> phaseSaves;

        private void Awake()
        {
            phaseSaves = new List<PhaseSaveItem>();
            // The layout is cleared before the pool starts, so every child under it is tracked in
            // phaseSaves.
            layout.ClearChildren();

            toResultsButton.gameObject.SetActive( false );
        }

        private void OnDisable()
        {
            if ( toResultsButton != null )
            {
                toResultsButton.onClick.RemoveListener( ToResultButtonClickHandler );
            }
        }

        public void InitPhases( eSaveSlot slot )
        {
            slotRecord = WarfareSaveManager.active.GetSlot( slot );

            // The slot number comes from SaveUtils.slotToInt and follows the LS_WFSlot key and a
            // space.
            slotLabel.SetID( "LS_WFSlot", " ", SaveUtils.slotToInt( slot ).ToString() );

            WarfareSaveState saveState = slotRecord.campSaveState;
            WarfareCampaignDescriptor campDesc = slotRecord.campDesc;

            opLabel.SetID( campDesc.operationNameLocID );
            descLabel.SetID( campDesc.operationDescLocID );

            if ( saveState.isFinished )
            {
                toResultsButton.gameObject.SetActiveLazy( true );
                // Removed first, so opening a finished slot again leaves a single listener.
                toResultsButton.onClick.RemoveListener( ToResultButtonClickHandler );
                toResultsButton.onClick.AddListener( ToResultButtonClickHandler );

                resultsHeader.Init( saveState.result );
            }
            else
            {
                toResultsButton.gameObject.SetActiveLazy( false );
                // Removed so an unfinished slot keeps no listener left over from an earlier
                // finished one.
                toResultsButton.onClick.RemoveListener( ToResultButtonClickHandler );
            }

            // The pool is first grown to the record's count and then fully hidden, so items left
            // over from a longer record do not stay visible.
            ExpandPhaseGOs( slotRecord.adjPhaseSaves.Count );
            for ( int ii = 0; ii < phaseSaves.Count; ++ii )
            {
                phaseSaves[ ii ].gameObject.SetActiveLazy( false );
            }

            for ( int ii = 0; ii < slotRecord.adjPhaseSaves.Count; ++ii )
            {
                // Display stops at the first null phase save, so later entries stay hidden even if
                // they are not null.
                if ( slotRecord.adjPhaseSaves[ ii ] == null ) { break; }

                phaseSaves[ ii ].gameObject.SetActiveLazy( true );
                phaseSaves[ ii ].Init( slotRecord, ii );
            }
        }

        private void ToResultButtonClickHandler()
        {
            // The transition starts before the results screen is initialised with this slot's
            // record.
            FadeGroupTransitionManager.active.TransitionTo( eCanvasMarkers.CampaignResults );
            WarfareResults.active.Init( slotRecord );
        }

        protected void ExpandPhaseGOs( int count )
        {
            // This is zero or negative when the pool is already large enough, and then nothing is
            // added. With 3 pooled items and 5 phase saves, 2 items are created.
            int countToAdd = count - phaseSaves.Count;
            for ( int ii = 0; ii < countToAdd; ++ii )
            {
                PhaseSaveItem item = WPUtils.InstantiateUI( phasePrefab, layout, true ).GetComponent<PhaseSaveItem>();
                item.gameObject.SetActive( false );
                phaseSaves.Add( item );
            }
        }
    }
}
