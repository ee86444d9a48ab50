/*
 * Loads one save slot and copies its campaign, stage, phase and final save states into public
 * fields for viewing in the inspector, with the phase picked by phaseID.
 */
using System;
using UnityEngine;
using meldefen.Regiments.SaveStates;

namespace meldefen.Regiments.GameModes
{
    public class SaveStateDisplay : MonoBehaviour
    {
        public eSaveSlot saveSlotToUse = eSaveSlot.Slot3;
        
        [Range(0, 12)]
        public int phaseID;

        public WarfareSaveState campSave;
        public WarfareStageSaveState stageSave;
        public PhaseSaveState phaseSave_0;
        public PhaseSaveState phaseSave_1;
        public PhaseSaveState finalSave;

        private void Display()
        {
            var slot = WarfareSaveManager.active.GetSlot(saveSlotToUse);
            slot.LoadFromFiles(false);
            campSave = slot.campSaveState;
            // Phase states are only read for phases the campaign has progressed to. Otherwise all
            // four phase-dependent fields are cleared, so stale data from an earlier load is not
            // left showing.
            if (campSave.phaseProgress >= phaseID)
            {
                phaseSave_0 = slot.srcPhaseSaves[phaseID];
                phaseSave_1 = slot.adjPhaseSaves[phaseID];
                stageSave = phaseSave_0.stageSave;
                finalSave = slot.finalSave;
            }
            else
            {
                phaseSave_0 = null;
                phaseSave_1 = null;
                stageSave = null;
                finalSave = null;
            }
        }

        private int GetPhaseCount()
        {
            // -1 signals that no campaign save has been loaded yet.
            if (campSave == null) return -1;
            return campSave.phaseProgress;
        }
    }
}
