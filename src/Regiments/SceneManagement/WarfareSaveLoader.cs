using meldefen.Regiments.GameModes;
using meldefen.Regiments.Menu.GUI.CampaignMenu;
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
            // The phase screen is set to the slot's phase, as the debug loader does: the event
            // cards come from its card set (dealt from the save; Random mode picks one).
            PhaseIntroPanel.active.Init(slotRecord, phaseID);
            RegimentManager.active.Init(slotRecord, phaseID);
            gmSetup.eventCards = RegManagerEventCards.active.GetPhaseCardSet();

            if(clearNonHeadSaves)
                slotRecord.ClearNonHeadSaves(phaseID);

            MapLoadingController.active.LoadMap(gmSetup.stageDesc.mapDescriptor, slotRecord.campDesc.wfParameters, gmSetup);
        }
    }
}
