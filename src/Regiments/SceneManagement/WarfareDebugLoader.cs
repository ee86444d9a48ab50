/*
 * Debug loader for a Warfare campaign stage. It re-initialises the save slot when it has no
 * campaign, or when ForceReInitCampaign is set and phaseID is 0. Otherwise it points the slot at
 * the setup's campaign through its GUID and saves. It then sets the phase intro panel and regiment
 * manager to the setup's phase before loading that stage's map.
 */
using meldefen.Regiments.GameModes;
using meldefen.Regiments.Menu.GUI.CampaignMenu;
using meldefen.Regiments.SaveStates;
using UnityEngine;

namespace meldefen.Regiments.SceneManagement
{
    public class WarfareDebugLoader : DebugMapLoaderBase
    {
        public bool ForceReInitCampaign = true;
        public WarfareParameters gmParameters;
        public WarfareGameModeSetup gmSetup;
        public override void Load()
        {
            WarfareSaveSlotRecord slotRecord = WarfareSaveManager.active.GetSlot(gmSetup.saveSlotToUse);
            if (NullChecks.isNull(slotRecord.campDesc) || (ForceReInitCampaign && gmSetup.phaseID == 0))
            {
                slotRecord.Init(gmSetup.campDesc, gmSetup.difficulty, gmSetup.advRulesData);
            }
            else
            {
                //ensure latest
                slotRecord.campSaveState.campDescGUID = GUIDManager.SOtoGuid(gmSetup.campDesc);
                slotRecord.SaveToFiles(false, false);
            }
            // The map comes from the setup's campaign, so stageID must index its stages.
            MapDescriptor mapDesc = gmSetup.campDesc.stages[gmSetup.stageID].mapDescriptor;

            PhaseIntroPanel.active.Init(slotRecord, gmSetup.phaseID);
            RegimentManager.active.Init(slotRecord, gmSetup.phaseID);

            MapLoadingController.active.LoadMap(mapDesc, gmParameters, gmSetup);

        }
    }
}
