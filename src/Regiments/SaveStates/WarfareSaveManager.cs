using meldefen.Regiments.GameModes;
using meldefen.Regiments.Settings;
using meldefen.Regiments.Steam;

using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using TMPro;

using Sirenix.OdinInspector;

namespace meldefen.Regiments.SaveStates
{
    /// <summary>
    /// Scene singleton that owns the progress record and the eight campaign slot records, and
    /// drives load, save and finalize for a chosen slot.
    /// </summary>
    public class WarfareSaveManager : SaveManagerBase
    {
        public static WarfareSaveManager active => ia.instance;
        [ReadOnly] public ProgressSaveRecord progress;
        public WarfareSaveSlotRecord slot1;
        public WarfareSaveSlotRecord slot2;
        public WarfareSaveSlotRecord slot3;
        public WarfareSaveSlotRecord slot4;
        public WarfareSaveSlotRecord slot5;
        public WarfareSaveSlotRecord slot6;
        public WarfareSaveSlotRecord slot7;
        public WarfareSaveSlotRecord slot8;

        protected List<WarfareSaveSlotRecord> _allSlots;
        protected List<WarfareSaveSlotRecord> allSlots
        {
            get
            {
                // The list is rebuilt when null or empty, so it holds the slot references as they
                // stand on first use; a slot field reassigned later is not picked up.
                if (_allSlots.IsNullOrEmpty())
                {
                    _allSlots = new List<WarfareSaveSlotRecord>() {
                        slot1, slot2, slot3, slot4, slot5, slot6, slot7, slot8
                    };
                }
                return _allSlots;
            }
        }


        protected override void Awake()
        {
            base.Awake();

            //Wait till Steam Inits to good (coming from mainmenu)
            if (SteamManager.active.isNull() || SteamManager.active.isInitialized == false)
            {
                // Without an initialized Steam manager the per-player folder name is unknown, so
                // nothing is cleared or loaded and the slots keep their serialized state.
                return;
            }

            //Ensure Save Folder Exist
            SaveUtils.EnsureFolderExists(SaveUtils.defaultFolder);

            //clear all slots
            progress.Clear(false);
            // Clearing without files only resets memory and marks each slot valid; the disk files
            // stay in place for the load below.
            allSlots.ForEach(s => s.Clear(false));

            //Set slot enums
            slot1.saveSlot = eSaveSlot.Slot1;
            slot2.saveSlot = eSaveSlot.Slot2;
            slot3.saveSlot = eSaveSlot.Slot3;
            slot4.saveSlot = eSaveSlot.Slot4;
            slot5.saveSlot = eSaveSlot.Slot5;
            slot6.saveSlot = eSaveSlot.Slot6;
            slot7.saveSlot = eSaveSlot.Slot7;
            slot8.saveSlot = eSaveSlot.Slot8;

            //slots/game assume everything is in steam folder; only if player specifically set to use non-steamsave, use root.
            //If steam folder is empty, move files from root to steam folder
            if (ShouldMoveLegacyFiles())
            {
                // Runs before loading so the loads below read from the per-player folder after any
                // older files have been copied in.
                TryMoveLegacyFiles();
            }

            //With everything in place, reload data
            progress.Load();
            allSlots.ForEach(s => s.LoadFromFiles(true));
        }

        private void Update()
        {
            // Debug-only: holding K and L together resets the moved flag each frame, so the next
            // Awake copies older files again.
            if (GLOBALOVERRIDES.AreDebugActionsAllowed && Input.GetKey(KeyCode.K) && Input.GetKey(KeyCode.L)) ClearLegacySaveFlag();
        }

        [Button]
        public void ResaveAllFiles()
        {
            progress.Save();
            allSlots.ForEach(s => s.SaveToFiles(true));
        }

        public void TryMoveLegacyFiles()
        {
            try
            {
                progress.MoveFilesToSteamFolder();
                allSlots.ForEach(s => s.MoveFilesToSteamFolder());
            }
            finally
            {
                // The flag is set in finally, so an exception while copying still marks the move
                // as done and it is not retried on the next start.
                PlayerPrefs.SetInt(SettingsPrefKeys.Saves_LegacyFilesMoved, 1); //Set to true and save ASAP. Callers are responsible to perform the check before calling this function.
            }
        }

        public void ClearLegacySaveFlag()
        {
            PlayerPrefs.SetInt(SettingsPrefKeys.Saves_LegacyFilesMoved, 0);
        }

        public bool ShouldMoveLegacyFiles()
        {
            if (SteamManager.active.DISABLE_STEAMSTUFF) return false;
            if (GLOBALOVERRIDES.IS_DEMO) return false;
            // A missing per-player folder means nothing has been moved yet, whatever the flag
            // says.
            if (!SaveUtils.FolderExists(SaveUtils.defaultFolder)) return true;

            //Folder Exists, check if files have already been moved
            if (PlayerPrefs.GetInt(SettingsPrefKeys.Saves_LegacyFilesMoved, 0) == 0) return true;

            //No longer need to move (already moved, or there's no legacy file) - save regularly to steamFolder
            return false;
        }

        /// <summary>
        /// Marks the campaign state with its result, stores a final phase snapshot, writes the slot
        /// and records the result in progress.
        /// </summary>
        public void FinalizeWFState(eSaveSlot slot, eOpResult result)
        {
            //1. Load slot records
            WarfareSaveSlotRecord slotRecord = GetSlot(slot);
            // Reloads from disk first so the final snapshot is built from the saved state, not
            // from in-memory edits.
            slotRecord.LoadFromFiles(true);

            //2. Grab most recent saves
            WarfareSaveState campSave = slotRecord.campSaveState;

            //3. create saveStates
            campSave.Finalize(result);
            PhaseSaveState phaseSave = new PhaseSaveState();
            phaseSave.isFinal = true;
            phaseSave.Save(campSave);
            slotRecord.AddFinalStateSave(phaseSave);

            //4. Save Phase out to file
            slotRecord.SaveToFiles();

            //5. Update progress Record
            progress.AddResult(campSave, result);
        }

        /// <summary>
        /// phaseID must be at most the slot's current phase count; a larger one throws in
        /// AddPhaseSave.
        /// </summary>
        public void SaveWFState(eSaveSlot slot, int phaseID, int stageID, bool overwritePhase, bool isStageTotalControl)
        {
            //============================================
            //Do NOT save to progress.
            //Warfare Save does NOT save any progress, only what phase we are currently on
            //============================================

            //1. Load slot records
            WarfareSaveSlotRecord slotRecord = GetSlot(slot);
            slotRecord.LoadFromFiles(true);

            //2. Grab most recent saves
            WarfareSaveState campSave = slotRecord.campSaveState;

            //3. Update CampState, and get a copy before any changes
            campSave.Save(slot, phaseID, overwritePhase);

            PhaseSaveState phaseSave = new PhaseSaveState();
            if (phaseID != 0)
            {
                // Phase N starts from the adjusted save of phase N-1, so adjustments made between
                // phases carry forward; phase 0 starts from a blank state.
                phaseSave.LoadFromJson(slotRecord.adjPhaseSaves[phaseID - 1].ToJson());
            }

            phaseSave.Save(campSave);

            // The stage only advances when the requested stage differs from the one carried over;
            // stageID indexes the descriptor's stages and must be in range.
            if (stageID != phaseSave.stageID)
            {
                //prepare stage advancement if applicable
                WarfareCampaignDescriptor campDesc = GUIDManager.GuidToSO<WarfareCampaignDescriptor>(campSave.campDescGUID);
                phaseSave.AdvanceStage(campDesc.stages[stageID], phaseID, isStageTotalControl);
            }

            //4. Get adjSave
            PhaseSaveState adjSave = new PhaseSaveState();
            // The adjusted save is a JSON round-trip copy, so later edits to it leave the pristine
            // phaseSave untouched.
            adjSave.LoadFromJson(phaseSave.ToJson());

            //5. Update Slot AdjSaves
            slotRecord.AddPhaseSave(phaseSave, adjSave, phaseID);

            //5. Save Phase out to file
            slotRecord.SaveToFiles();
        }

        /// <summary>
        /// Returns the adjusted save, not the pristine one; phaseID must be below the loaded phase
        /// count.
        /// </summary>
        public void LoadWFState(eSaveSlot slot, int phaseID, out WarfareSaveState campSave, out PhaseSaveState phaseSave)
        {
            WarfareSaveSlotRecord slotRecord = GetSlot(slot);
            slotRecord.LoadFromFiles();

            campSave = slotRecord.campSaveState;
            phaseSave = slotRecord.adjPhaseSaves[phaseID];
        }

        public WarfareSaveSlotRecord GetSlot(eSaveSlot slot)
        {
            switch (slot)
            {
                case eSaveSlot.Slot1: return slot1;
                case eSaveSlot.Slot2: return slot2;
                case eSaveSlot.Slot3: return slot3;
                case eSaveSlot.Slot4: return slot4;
                case eSaveSlot.Slot5: return slot5;
                case eSaveSlot.Slot6: return slot6;
                case eSaveSlot.Slot7: return slot7;
                case eSaveSlot.Slot8: return slot8;
                default: throw new System.ArgumentException();
            }
        }

        private static SceneSingletonAccessor<WarfareSaveManager> ia = new SceneSingletonAccessor<WarfareSaveManager>(false);
    }
}
