/*
 * Debug loader for a ProcOp run that prepares the save slot before loading. When the slot has no
 * run data, or when ForceReInitCampaign is set and phaseID is 0, the slot is re-initialised from
 * the setup's run parameters. Otherwise the setup's save state replaces the slot's and is written
 * to files. The map always comes from the setup's own procOpSave at stageID, not from the slot.
 */
using meldefen.Regiments.GameModes;
using meldefen.Regiments.SaveStates;
using UnityEngine;

namespace meldefen.Regiments.SceneManagement
{
    public class ProcOpDebugLoader : DebugMapLoaderBase
    {
        public bool ForceReInitCampaign = true;
        public ProcOpParameters gmParameters;
        public ProcOpGameModeSetup gmSetup;
        public override void Load()
        {
            ProcOpSaveSlotRecord slotRecord = ProcOpSaveManager.active.GetSlot(gmSetup.saveSlotToUse);
            if (NullChecks.isNull(slotRecord.procOpSaveState.procOpRunData) || (ForceReInitCampaign && gmSetup.phaseID == 0))
            {
                slotRecord.Init(gmSetup.runParams, gmSetup.difficulty, gmSetup.advRulesData);
            }
            else
            {
                //ensure latest
                slotRecord.procOpSaveState = gmSetup.procOpSave;
                slotRecord.SaveToFiles(false, false);
            }
            // stageID must be a valid index into the setup's stages.
            MapDescriptor mapDesc = gmSetup.procOpSave.procOpRunData.stages[gmSetup.stageID].mapDescriptor;
            MapLoadingController.active.LoadMap(mapDesc, gmParameters, gmSetup);
        }
    }
}
