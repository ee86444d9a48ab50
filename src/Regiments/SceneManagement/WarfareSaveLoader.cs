using meldefen.Regiments.GameModes;
using meldefen.Regiments.SaveStates;
using UnityEngine;

namespace meldefen.Regiments.SceneManagement
{
    public class WarfareSaveLoader : DebugMapLoaderBase
    {
        public eSaveSlot saveSlotToUse = eSaveSlot.Slot3;
        [Range(0, 20)]
        [Header("0 is always clean save, 1 is the first phase save in Campaign menu")]
        public int phaseID;

        public bool clearNonHeadSaves;


        public override void Load()
        {
            WarfareSaveSlotRecord slotRecord = WarfareSaveManager.active.GetSlot(saveSlotToUse);

            WarfareGameModeSetup gmSetup = new WarfareGameModeSetup(slotRecord, phaseID);
            // Event cards come from the current phase card set, not from the save.
            gmSetup.eventCards = RegManagerEventCards.active.GetPhaseCardSet();

            if(clearNonHeadSaves)
                slotRecord.ClearNonHeadSaves(phaseID);

            MapLoadingController.active.LoadMap(gmSetup.stageDesc.mapDescriptor, slotRecord.campDesc.wfParameters, gmSetup);
        }
    }
}
