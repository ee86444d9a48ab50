/*
 * Keeps eight ProcOp save slot records and drives their file round-trips. On Awake, once Steam is
 * initialized, it makes sure the save folder exists, blanks each slot in memory, stamps each
 * slot's enum and reloads it from disk. SaveWFState, FinalizeWFState and LoadWFState each find a
 * slot through GetSlot and reload it from files before reading or changing it, so they work on
 * what is on disk rather than on earlier in-memory changes. Their writes go back out through the
 * slot record's SaveToFiles.
 */
using System;
using System.Collections.Generic;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.Settings;
using meldefen.Regiments.Steam;

using UnityEngine;
using TMPro;

namespace meldefen.Regiments.SaveStates
{
    public class ProcOpSaveManager : SaveManagerBase
    {
        public static ProcOpSaveManager active => ia.instance;
        public ProcOpSaveSlotRecord slot1;
        public ProcOpSaveSlotRecord slot2;
        public ProcOpSaveSlotRecord slot3;
        public ProcOpSaveSlotRecord slot4;
        public ProcOpSaveSlotRecord slot5;
        public ProcOpSaveSlotRecord slot6;
        public ProcOpSaveSlotRecord slot7;
        public ProcOpSaveSlotRecord slot8;

        protected List<ProcOpSaveSlotRecord> _allSlots;
        /// <summary>
        /// Built on first use from the eight slot fields and rebuilt only while null or empty; it
        /// holds the slot objects themselves, so reassigning a slot field afterwards is not
        /// reflected here.
        /// </summary>
        protected List<ProcOpSaveSlotRecord> allSlots
        {
            get
            {
                if(_allSlots.IsNullOrEmpty())
                {
                    _allSlots = new List<ProcOpSaveSlotRecord>() {
                        slot1, slot2, slot3, slot4, slot5, slot6, slot7, slot8
                    };
                }
                return _allSlots;
            }
        }


        /// <summary>
        /// Order matters here: Clear(false) only resets memory and writes nothing, so it can run
        /// before saveSlot is set, but LoadFromFiles builds file names from saveSlot and must come
        /// after the enums are assigned.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            //Wait till Steam Inits to good (coming from mainmenu)
            if (SteamManager.active.isNull() || SteamManager.active.isInitialized == false)
            {
                // Returning here leaves every slot unloaded and without its saveSlot value.
                return;
            }

            //Ensure Save Folder Exist
            SaveUtils.EnsureFolderExists(SaveUtils.defaultFolder);

            //clear all slots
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

            //With everything in place, reload data
            allSlots.ForEach(s => s.LoadFromFiles(true));
        }

        public void ResaveAllFiles()
        {
            allSlots.ForEach(s => s.SaveToFiles(true));
        }

        public void FinalizeWFState(eSaveSlot slot, eOpResult result)
        {
            //1. Load slot records
            ProcOpSaveSlotRecord slotRecord = GetSlot(slot);
            slotRecord.LoadFromFiles(true);

            //2. Grab most recent saves
            ProcOpSaveState campSave = slotRecord.procOpSaveState;

            //3. create saveStates
            campSave.Finalize(result);
            // The final phase snapshot is taken after Finalize so it holds the finished campaign
            // state; SaveToFiles then writes it to the Final file unless it reports isCleanFile.
            ProcOpPhaseSaveState phaseSave = new ProcOpPhaseSaveState();
            phaseSave.isFinal = true;
            phaseSave.Save(campSave);
            slotRecord.AddFinalStateSave(phaseSave);

            //4. Save Phase out to file
            slotRecord.SaveToFiles();
        }

        public void SaveWFState(eSaveSlot slot, int phaseID, int stageID, bool overwritePhase, bool isStageTotalControl)
        {
            //============================================
            //Do NOT save to progress.
            //Warfare Save does NOT save any progress, only what phase we are currently on
            //============================================

            //1. Load slot records
            ProcOpSaveSlotRecord slotRecord = GetSlot(slot);
            slotRecord.LoadFromFiles(true);

            //2. Grab most recent saves
            ProcOpSaveState campSave = slotRecord.procOpSaveState;

            //3. Update CampState, and get a copy before any changes
            campSave.Save(slot, phaseID, overwritePhase);

            ProcOpPhaseSaveState phaseSave = new ProcOpPhaseSaveState();
            // For phaseID above 0 the new phase starts as a JSON copy of the previous phase's
            // adjusted save, e.g. phaseID 3 copies adjPhaseSaves[2]; the round-trip gives a
            // separate object, so edits to it leave the earlier phase alone. Phase 0 starts blank.
            if (phaseID != 0)
            {
                phaseSave.LoadFromJson(slotRecord.adjPhaseSaves[phaseID - 1].ToJson());
            }

            // Runs after campSave.Save, so the snapshot includes the updated campaign state.
            phaseSave.Save(campSave);
            
            //4. Get adjSave
            ProcOpPhaseSaveState adjSave = new ProcOpPhaseSaveState();
            // A second JSON copy keeps the adjusted save independent of the pristine one, so
            // RollbackChanges can later restore it from srcPhaseSaves.
            adjSave.LoadFromJson(phaseSave.ToJson());

            //5. Update Slot AdjSaves
            slotRecord.AddPhaseSave(phaseSave, adjSave, phaseID);

            //5. Save Phase out to file
            slotRecord.SaveToFiles();
        }

        public void LoadWFState(eSaveSlot slot, int phaseID, out ProcOpSaveState campSave, out ProcOpPhaseSaveState phaseSave)
        {
            ProcOpSaveSlotRecord slotRecord = GetSlot(slot);
            // Not silent, so the outcome of the load is logged.
            slotRecord.LoadFromFiles();

            campSave = slotRecord.procOpSaveState;
            // This is the live object in adjPhaseSaves, not a copy, and phaseID must lie within
            // 0..phaseProgress of the loaded data or the list indexer throws.
            phaseSave = slotRecord.adjPhaseSaves[phaseID];
        }

        public ProcOpSaveSlotRecord GetSlot(eSaveSlot slot)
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
                // Any value outside Slot1..Slot8 is rejected.
                default: throw new System.ArgumentException();
            }
        }

        private static SceneSingletonAccessor<ProcOpSaveManager> ia = new SceneSingletonAccessor<ProcOpSaveManager>(false);
    }
}
