/*
 * Renders one entry in a campaign's phase list and opens that phase when clicked. Init stores the
 * slot and phase index, colors the backgrounds, fills the labels from the phase descriptor and
 * from the stage asset found by GUID, then wires the button. A click switches the canvas to phase
 * management and initializes PhaseIntroPanel and RegimentManager with the stored slot and phase.
 */
using System.Collections.Generic;
using meldefen.Localization;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.SaveStates;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    public class PhaseSaveItem : MonoBehaviour
    {
        public L10NTextReplacer label;
        public L10NTextReplacer date;
        public L10NTextReplacer stage;
        public Button button;

        public List<Image> milBkgs;

        [Space(10)] public Color normalIconColor;
        [Space(10)] public Color lastIconColor;

        private WarfareSaveSlotRecord slotRecord;
        private int phaseID;

        public void Init(WarfareSaveSlotRecord slotRecord, int phaseID)
        {
            // Removing the handler before the later AddListener keeps exactly one handler when the
            // same item is initialized again.
            button.onClick.RemoveListener(this.ClickHandler);
            this.slotRecord = slotRecord;
            this.phaseID = phaseID;

            var phaseDesc = slotRecord.campDesc.phaseList.phaseDescs[phaseID];
            var phaseSave = slotRecord.adjPhaseSaves[phaseID];
            var stageSave = phaseSave.stageSave;

            // Only the phase that matches the campaign's phaseProgress gets lastIconColor, e.g.
            // progress 2 marks the item with phaseID 2; all others get normalIconColor.
            var isLastPhase = slotRecord.campSaveState.phaseProgress == phaseID;
            milBkgs.ForEach(m => m.color = m.color._SwitchRGB(isLastPhase ? lastIconColor : normalIconColor));

            label.SetID("LS_WFPhase", " ", (phaseID + 1).ToString());
            date.SetID(phaseDesc.timeString, "\n", phaseDesc.dateLocID, " ", phaseDesc.monthLocID, " ", phaseDesc.yearLocID);

            var stageDesc = GUIDManager.GuidToSO<WarfareStageDescriptor>(stageSave.stageDescGUID);
            stage.SetID(stageDesc.locID);

            button.onClick.AddListener(this.ClickHandler);
        }

        private void ClickHandler()
        {
            MoveToIntroScreen();
        }

        public void MoveToIntroScreen()
        {
            // Uses the fields set by Init, so Init must have run first.
            FadeGroupTransitionManager.active.TransitionTo(eCanvasMarkers.PhaseManagement);
            PhaseIntroPanel.active.Init(slotRecord, phaseID);
            RegimentManager.active.Init(slotRecord, phaseID);
        }
    }
}
