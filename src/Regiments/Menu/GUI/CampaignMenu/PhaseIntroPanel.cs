/*
 * Fills the intro screen for one phase of a campaign save: the operation name and description, a
 * phase heading built from date and time pieces, the stage panel and the victory point bar.
 * PhaseSaveItem.MoveToIntroScreen reaches it through the static active accessor.
 */
using meldefen.Localization;
using meldefen.Regiments.SaveStates;
using UnityEngine;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    public class PhaseIntroPanel : MonoBehaviour
    {
        public static PhaseIntroPanel active => ia.instance;
        private static SingletonAccessor<PhaseIntroPanel> ia = new SingletonAccessor<PhaseIntroPanel>(false);

        public L10NTextReplacer opName;
        public L10NTextReplacer phaseDateTime;
        public L10NTextReplacer opShortDesc;

        public VPBarPanel vpBar;

        private WarfareSaveSlotRecord slotRecord;
        private int phaseID;

        /// <summary>
        /// phaseID is a zero-based index into both phaseDescs and adjPhaseSaves, so it must be in
        /// range for each; the heading shows it plus one, e.g. index 0 appears as phase 1.
        /// PhaseIntroStagesPanel.active must already exist when this runs.
        /// </summary>
        public void Init(WarfareSaveSlotRecord slotRecord, int phaseID)
        {
            var campDesc = slotRecord.campDesc;
            var phaseDesc = campDesc.phaseList.phaseDescs[phaseID];

            opName.SetID(campDesc.operationNameLocID);
            phaseDateTime.SetID("LS_WFPhase", " ", (phaseID + 1).ToString(), " - ", 
                phaseDesc.timeString, ", ", phaseDesc.dateLocID, " ", phaseDesc.monthLocID, " ", phaseDesc.yearLocID);
            opShortDesc.SetID(campDesc.operationDescLocID);

            PhaseIntroStagesPanel.active.Init(slotRecord, slotRecord.adjPhaseSaves[phaseID]);

            vpBar.Init(slotRecord, slotRecord.adjPhaseSaves[phaseID]);
        }
    }
}
