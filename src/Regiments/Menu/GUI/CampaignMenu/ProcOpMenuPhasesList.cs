/*
 * Lists the phases of a procedural operation save and, once the run is finished, offers a button
 * to its results. InitPhases reads the slot from ProcOpSaveManager, sets the heading, grows a pool
 * of ProcOpPhaseSaveItem objects under layout, hides them all, then shows and initializes one per
 * saved phase. The pool lives in phaseSaves, is reused across calls and only grows. ProcOpSaveSlot
 * calls InitPhases when an occupied slot is clicked, and the results button opens ProcOpResults
 * for the stored slot.
 */
using System;
using System.Collections.Generic;
using meldefen.Localization;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.SaveStates;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    public class ProcOpMenuPhasesList : MonoBehaviour
    {
        public static ProcOpMenuPhasesList active => ia.instance;
        private static SingletonAccessor<ProcOpMenuPhasesList> ia = new SingletonAccessor<ProcOpMenuPhasesList>(false);

        public L10NTextReplacer slotLabel;
        public L10NTextReplacer opLabel;
        public L10NTextReplacer descLabel;
        public Button toResultsButton;
        public OpResultsHeader resultsHeader;

        public GameObject phasePrefab;

        public Transform layout;

        private ProcOpSaveSlotRecord slotRecord;

        public List<ProcOpPhaseSaveItem> phaseSaves;

        /// <summary>
        /// Starts with an empty pool and a bare layout, so children placed in the scene are never
        /// counted as pooled items.
        /// </summary>
        private void Awake()
        {
            phaseSaves = new List<ProcOpPhaseSaveItem>();

            layout.ClearChildren();

            toResultsButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// The null check covers the case where the button is already destroyed when this component
        /// is disabled during teardown.
        /// </summary>
        private void OnDisable()
        {
            if (toResultsButton != null)
            {
                toResultsButton.onClick.RemoveListener(ToResultButtonClickHandler);
            }
        }

        public void InitPhases(eSaveSlot slot)
        {
            slotRecord = ProcOpSaveManager.active.GetSlot(slot);

            slotLabel.SetID("LS_WFSlot", " ", slot.slotToInt().ToString());

            //  Setup heading
            var procOpSaveState = slotRecord.procOpSaveState;
            // Only a finished run shows the results button and header; an unfinished run hides the
            // button and drops its listener.
            if (procOpSaveState.isFinished)
            {
                toResultsButton.gameObject.SetActiveLazy(true);
                toResultsButton.onClick.AddListener(ToResultButtonClickHandler);
                resultsHeader.Init(procOpSaveState.result);
            }
            else
            {
                toResultsButton.gameObject.SetActiveLazy(false);
                toResultsButton.onClick.RemoveListener(ToResultButtonClickHandler);
            }

            //  Setup the phases
            ExpandPhaseGOs(slotRecord.adjPhaseSaves.Count);

            //  Hide all phases
            for (var i = 0; i < phaseSaves.Count; i++)
            {
                phaseSaves[i].gameObject.SetActiveLazy(false);
            }

            //  Enable only the ones that should be visible
            for (var i = 0; i < slotRecord.adjPhaseSaves.Count; i++)
            {
                // Showing stops at the first null save, so later entries stay hidden; e.g. saves
                // [A, B, null, D] show two items.
                if (slotRecord.adjPhaseSaves[i] == null)
                    break;

                phaseSaves[i].gameObject.SetActiveLazy(true);
                phaseSaves[i].Init(slotRecord, i);
            }
        }
        
        private void ToResultButtonClickHandler()
        {
            FadeGroupTransitionManager.active.TransitionTo(eCanvasMarkers.ProcOpResults);
            ProcOpResults.active.Init(slotRecord);
        }

        /// <summary>
        /// Spawns only the shortfall: with 3 pooled and a count of 5 it adds 2, and with a count of
        /// 2 the negative difference skips the loop, leaving the extra items for InitPhases to
        /// hide. New items start inactive.
        /// </summary>
        protected void ExpandPhaseGOs(int count)
        {
            var toSpawn = count - phaseSaves.Count;

            for (var i = 0; i < toSpawn; i++)
            {
                var go = WPUtils.InstantiateUI(phasePrefab, layout, true);
                var com = go.GetComponent<ProcOpPhaseSaveItem>();
                com.gameObject.SetActive(false);
                phaseSaves.Add(com);
            }
        }
    }
}
