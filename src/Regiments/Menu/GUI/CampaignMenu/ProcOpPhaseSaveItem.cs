/*
 * Renders one phase entry of a procedural operation save and switches to the phase management
 * canvas when clicked. Init stores the slot and index, colors the backgrounds, builds the label
 * and a date from the run's total hours through ProcOpUtils, then wires the button. It mirrors
 * PhaseSaveItem but reads the procedural save state instead of a campaign descriptor.
 */
using System.Collections.Generic;
using meldefen.Localization;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.SaveStates;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    public class ProcOpPhaseSaveItem : MonoBehaviour
    {
        public L10NTextReplacer label;
        public L10NTextReplacer date;
        public L10NTextReplacer stage;
        public Button button;

        public List<Image> milBkgs;

        [Space(10)] public Color normalIconColor;
        [Space(10)] public Color lastIconColor;

        private ProcOpSaveSlotRecord slotRecord;
        private int phaseID;

        public void Init(ProcOpSaveSlotRecord slotRecord, int phaseID)
        {
            // Removing then adding keeps a single click handler when ProcOpMenuPhasesList
            // initializes this pooled item again.
            button.onClick.RemoveListener(this.ClickHandler);
            this.slotRecord = slotRecord;
            this.phaseID = phaseID;

            var phaseSave = slotRecord.adjPhaseSaves[phaseID];
            var stageSave = phaseSave.stageSave;

            // Only the item whose index equals phaseProgress gets lastIconColor; e.g. progress 0
            // highlights the first item.
            var isLastPhase = slotRecord.procOpSaveState.phaseProgress == phaseID;
            milBkgs.ForEach(m => m.color = m.color._SwitchRGB(isLastPhase ? lastIconColor : normalIconColor));

            label.SetID("LS_WFPhase", " ", (phaseID + 1).ToString());
            // The date pieces are computed from totalHoursPassed, then laid out with the time on
            // one line and the day, month and year on the next.
            ProcOpUtils.GetDateTimeStrings(
                slotRecord.procOpSaveState.totalHoursPassed,
                out var timeString,
                out var dateLocID,
                out var monthLocID,
                out var yearLocID);
            date.SetID(timeString, "\n", dateLocID, " ", monthLocID, " ", yearLocID);

            stage.SetID("NOT IMPLEMENTED");

            button.onClick.AddListener(this.ClickHandler);
        }

        private void ClickHandler()
        {
            MoveToIntroScreen();
        }

        public void MoveToIntroScreen()
        {
            FadeGroupTransitionManager.active.TransitionTo(eCanvasMarkers.ProcOpPhaseManagement);
        }
    }
}
