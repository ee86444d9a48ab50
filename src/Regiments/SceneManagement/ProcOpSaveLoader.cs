/*
 * Loads a ProcOp stage from a stored save slot at a chosen phase, with event cards from the active
 * card set. The setup is built from the slot before non-head saves are optionally cleared. The map
 * and parameters are then read from the slot's run data.
 */
using meldefen.Regiments.GameModes;
using meldefen.Regiments.SaveStates;
using UnityEngine;

namespace meldefen.Regiments.SceneManagement
{
    public class ProcOpSaveLoader : DebugMapLoaderBase
    {
        public eSaveSlot saveSlotToUse = eSaveSlot.Slot3;
        [Range(0, 20)]
        [Header("0 is always clean save, 1 is the first phase save in Campaign menu")]
        public int phaseID;

        public bool clearNonHeadSaves;


        public override void Load()
        {
            ProcOpSaveSlotRecord slotRecord = ProcOpSaveManager.active.GetSlot(saveSlotToUse);

            ProcOpGameModeSetup gmSetup = new ProcOpGameModeSetup(slotRecord, phaseID);
            gmSetup.eventCards = RegManagerEventCards.active.GetPhaseCardSet();

            if (clearNonHeadSaves)
                slotRecord.ClearNonHeadSaves(phaseID);

            MapLoadingController.active.LoadMap(gmSetup.stageDesc.mapDescriptor, slotRecord.procOpSaveState.procOpRunData.wfParameters, gmSetup);
        }
    }
}
