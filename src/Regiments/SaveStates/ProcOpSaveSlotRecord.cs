/*
 * Holds one ProcOp slot's data: the campaign-level save state, two parallel lists of per-phase
 * saves (pristine src and adjusted adj, index i being phase i), and an optional final save.
 * SaveToFiles writes each phase 0..phaseProgress as a pair of files and then the main slot file.
 * LoadFromFiles reads the main file first and rebuilds both lists from the phase files it points
 * to. Init, Clear and ClearNonHeadSaves reset memory and delete phase files before rewriting, and
 * each raises SaveSlotRecordChanged through OnSaveSlotChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.GameModes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace meldefen.Regiments.SaveStates
{
    [System.Serializable]
    public class ProcOpSaveSlotRecord : SaveSlotBase
    {
        public override eSaveType saveType => eSaveType.ProcOp;
        public ProcOpSaveState procOpSaveState;
        public List<ProcOpPhaseSaveState> srcPhaseSaves;
        public List<ProcOpPhaseSaveState> adjPhaseSaves;
        public ProcOpPhaseSaveState finalSave;

        /// <summary>
        /// A slot counts as empty while its run data names no mode parameters: the serializer
        /// writes a null run data as a default one, so a cleared slot reads back with one.
        /// </summary>
        public override bool isEmptySlot => procOpSaveState.procOpRunData == null || procOpSaveState.procOpRunData.wfParameters == null;

        /// <summary>
        /// Starts a new run: memory is reset to one blank phase and every phase and Final file is
        /// deleted before anything is written. With a null campDesc nothing is written, so the main
        /// slot file on disk keeps its old content while memory is blank.
        /// </summary>
        public void Init(ProcOpRunParametersInstance campDesc, eModeDifficulty difficulty, AdvancedRulesData optionalRules)
        {
            //ProcOp Specifics
            ClearData();
            ClearFiles();   //need a clean slate
            if(campDesc != null)
            {
                procOpSaveState.saveVersion = ProcOpSaveManager.active.currentSaveVersion;
                procOpSaveState.difficulty = difficulty;
                procOpSaveState.advRulesData = optionalRules;
                // GenerateRngSeed gives a six-digit value, never 0, which LoadFromFiles would
                // otherwise replace as corrupt.
                procOpSaveState.rngSeed = GenerateRngSeed();
                procOpSaveState.procOpRunData = new ProcOpRunParametersSaveState();
                procOpSaveState.procOpRunData.Save(campDesc);
                srcPhaseSaves[0].Init(campDesc, procOpSaveState);

                // Phase 0's adjusted save starts as a copy of its pristine save.
                adjPhaseSaves[0] = new ProcOpPhaseSaveState();
                adjPhaseSaves[0].LoadFromJson(srcPhaseSaves[0].ToJson());
            
                SaveToFiles();
            }
            OnSaveSlotChanged();
        }

        /// <summary>
        /// With clearFiles false (as on manager Awake) only memory is reset and disk is untouched.
        /// With true, phase files are deleted and only the main file is rewritten, since
        /// clearingSave skips the phase loop. Either way the blank slot is flagged as loaded and
        /// version-matching, so isValidSlot is true.
        /// </summary>
        public void Clear(bool clearFiles = true)
        {
            ClearData();
            if (clearFiles) ClearFiles();

            procOpSaveState.saveVersion = ProcOpSaveManager.active.currentSaveVersion;
            isLoadedCorrectly = true;
            isMatchingVersion = true;

            if (clearFiles) SaveToFiles(true, true);
            OnSaveSlotChanged();
        }

        /// <summary>
        /// Keeps phases 0..headID and drops the rest. Example headID 2: both lists are trimmed to 3
        /// entries, files for phases 2..98 and the Final file are deleted, then SaveToFiles
        /// rewrites phases 0..2 and the main file; with finalSave null no Final file is written
        /// back.
        /// </summary>
        public void ClearNonHeadSaves(int headID)
        {
            ClearDataFrom(headID);
            finalSave = null;
            procOpSaveState.isFinished = false;

            ClearFiles(headID);

            //Resave head
            SaveToFiles();
            OnSaveSlotChanged();
        }

        public void AddPhaseSave(ProcOpPhaseSaveState phaseSave, ProcOpPhaseSaveState phaseCopy, int phaseID)
        {
            //Since this is list of PhaseSaves, make sure phaseSave is valid
            int currLength = srcPhaseSaves.Count;
            // A phaseID equal to the count appends, a lower one replaces in place, and a higher
            // one would leave a gap and throws. Example with 3 phases stored: phaseID 3 appends, 1
            // replaces, 5 throws.
            if (currLength == phaseID)
            {
                srcPhaseSaves.Add(phaseSave);
                adjPhaseSaves.Add(phaseCopy);
            }
            else if (currLength > phaseID)
            {
                srcPhaseSaves[phaseID] = phaseSave;
                adjPhaseSaves[phaseID] = phaseCopy;
            }
            else //empties in between. Not sure how it would happen unless user messes with json or glitch somewhere but Whatever
            {
                throw new UnityException($"Disconnected Phase save state: PhaseID {phaseID}, SaveSlot Phase Count {currLength}");
            }
        }

        public void AddFinalStateSave(ProcOpPhaseSaveState finalSave)
        {
            // Held only in memory until the next SaveToFiles.
            this.finalSave = finalSave;
        }

        public void RollbackChanges(int phase)
        {
            // Restores the adjusted phase from the pristine one in memory only; the list keeps the
            // same object and only its contents are reloaded.
            adjPhaseSaves[phase].LoadFromJson(srcPhaseSaves[phase].ToJson());
        }

        //Save/Load Specifics
        public void SaveToFiles(bool dbgsilent = false, bool clearingSave = false)
        {
            //Prepare file names
            string fileName = SaveUtils.slotToFileName(saveSlot, saveType);

            // Phase files are written before the main file, and SavePhase throws on a failed
            // write, so the main file is then not updated. Both lists need at least
            // phaseProgress+1 entries or indexing throws.
            if (!clearingSave)
            {
                for (int ii = 0; ii <= procOpSaveState.phaseProgress; ++ii)
                {
                    SavePhase(ii, true);
                    SavePhase(ii, false);
                }

                // The Final file is written only when a final save exists and is not marked
                // isCleanFile; otherwise an existing Final file is left as it is.
                if (finalSave != null && !finalSave.isCleanFile)
                {
                    SaveFinalPhase();
                }
            }

            //Write To files
            if (SaveUtils.WriteToFile(fileName, procOpSaveState.ToJson()))
            {
                // A failed main-file write is logged inside SaveUtils.WriteToFile and returns
                // false, so this method does not throw for it.
                if(!dbgsilent) Debug.Log($"Save successful: {fileName} file: {saveSlot} - PhaseCount {procOpSaveState.phaseProgress}");
            }
        }

        public void LoadFromFiles(bool dbgsilent = false)
        {
            string fileName = SaveUtils.slotToFileName(saveSlot, saveType);

            // A missing main file counts as a correct, matching load and leaves the in-memory data
            // as it was.
            if (!SaveUtils.FileExists(fileName))
            {
                isLoadedCorrectly = true;
                isMatchingVersion = true;
                return;
            }

            try
            {
                // If the read itself fails, nothing changes, including the two flags.
                if (SaveUtils.LoadFromFile(fileName, out string json))
                {
                    if (json.IsNullOrEmpty()) //If EMPTRY, we still 'Loaded correctly'
                    {
                        isLoadedCorrectly = true;
                        isMatchingVersion = true;
                        return;
                    }

                    //1. grab campvars from the save file
                    ProcOpSaveState campVars = new ProcOpSaveState(); //This makes sure that even if the save is broken even on a reasonable level, new vals are applied
                    campVars.LoadFromJson(json);
                    // A file without rules data gets a default AdvancedRulesData instead of null.
                    if (campVars.advRulesData == null) campVars.advRulesData = new AdvancedRulesData();
                    // On an unsupported version the slot is flagged as loaded but not matching,
                    // and the in-memory data is not replaced.
                    if (ProcOpSaveManager.active.IsSaveVersionValid(campVars.saveVersion) == false) //Whoa! wrong version
                    {
                        isLoadedCorrectly = true;
                        isMatchingVersion = false;
                        if (!dbgsilent) Debug.Log($"Loading file {fileName}, slot {saveSlot}: Non-supported Save Version - {campVars.saveVersion}");
                        return;
                    }
                    //==================================================

                    //If Seed was corrupted or was empty for any reason just create a new one.
                    if (campVars.rngSeed == 0 || campVars.rngSeed == SaveStateBase.UNDEF) campVars.rngSeed = GenerateRngSeed();

                    //2. if it all goes well, transfer data
                    procOpSaveState = campVars;

                    //3. Load Phase Progress
                    srcPhaseSaves.Clear();
                    // procOpSaveState is already replaced at this point, so if a phase load
                    // throws, it keeps the new data while the lists are partly filled; the catch
                    // only records the failure in the flags.
                    adjPhaseSaves.Clear();
                    // phaseProgress from the main file decides how many phase pairs are read, e.g.
                    // 2 reads phases 0, 1 and 2 in both variants. A regenerated seed reaches disk
                    // only on the next SaveToFiles.
                    for (int ii = 0; ii <= campVars.phaseProgress; ++ii)
                    {
                        srcPhaseSaves.Add(LoadPhase(ii, true));
                        adjPhaseSaves.Add(LoadPhase(ii, false));
                    }

                    //6. Load Final State if any
                    finalSave = LoadFinalPhase();

                    //6. Push through update layer
                    OnSaveSlotChanged();

                    // Only this full-success path raises the change event above; missing, empty,
                    // unsupported or failing loads return without it.
                    isLoadedCorrectly = true;
                    isMatchingVersion = true;
                    if (!dbgsilent) Debug.Log($"Loading file {fileName}, slot {saveSlot}: Load succesful. PhaseCount {campVars.phaseProgress}");
                }
            }
            catch (Exception e)
            {
                // Any exception, including a failed phase load, marks the slot invalid through
                // both flags.
                isLoadedCorrectly = false;
                isMatchingVersion = false;
                if (!dbgsilent) Debug.Log($"Loading file {fileName}, slot {saveSlot}: Loading exception \n {e.ToString()}");
            }
        }

        protected override void ClearData()
        {
            // Each list restarts with one blank entry so index 0 exists for Init and
            // RollbackChanges(0).
            procOpSaveState = new ProcOpSaveState();
            procOpSaveState.Clear();

            adjPhaseSaves = new List<ProcOpPhaseSaveState>();
            adjPhaseSaves.Add(new ProcOpPhaseSaveState());

            srcPhaseSaves = new List<ProcOpPhaseSaveState>();
            srcPhaseSaves.Add(new ProcOpPhaseSaveState());

            finalSave = null;
        }

        protected override void ClearDataFrom(int headID)
        {
            // Example headID 1 with 4 phases stored: phaseProgress becomes 1 and both lists shrink
            // to 2 entries; lists already that short are left alone.
            procOpSaveState.phaseProgress = headID;
            while (srcPhaseSaves.Count - 1 > headID) srcPhaseSaves.RemoveAt(srcPhaseSaves.Count - 1);
            while (adjPhaseSaves.Count - 1 > headID) adjPhaseSaves.RemoveAt(adjPhaseSaves.Count - 1);
        }

        protected override string GetPhaseSaveJSON(int ii, bool isPristine)
        {
            // isPristine picks the src list, otherwise adj; ii must be a valid index in the chosen
            // list.
            return isPristine ? srcPhaseSaves[ii].ToJson() : adjPhaseSaves[ii].ToJson();
        }

        protected override string GetFinalPhaseSaveJSON()
        {
            // SaveToFiles calls this only when finalSave is not null.
            return finalSave.ToJson();
        }

        private ProcOpPhaseSaveState LoadPhase(int ii, bool loadPristine)
        {
            // Example: Slot3, phase 2, pristine reads POSave3_2_0.sav.
            string fileName = SaveUtils.phaseToFileName(saveSlot, saveType, SaveUtils.phasePostfix(ii, loadPristine));
            // A missing phase file is created empty first, so the read does not fail for that
            // reason.
            SaveUtils.EnsureFileExists(fileName);
            if (SaveUtils.LoadFromFile(fileName, out string json))
            {
                ProcOpPhaseSaveState ret = new ProcOpPhaseSaveState();
                ret.LoadFromJson(json);

                return ret;
            }
            else
            {
                // Only a failed read throws, and the exception reaches the catch in LoadFromFiles.
                throw new UnityException($"SaveManagerException: Phase Load failed for {fileName}: {saveSlot} - phase {ii}");
            }
        }

        private ProcOpPhaseSaveState LoadFinalPhase()
        {
            string fileName = SaveUtils.phaseToFileName(saveSlot, saveType, SaveUtils.phaseFinalPostfix);
            // No Final file means no final save, so finalSave becomes null.
            if (SaveUtils.FileExists(fileName))
            {
                SaveUtils.LoadFromFile(fileName, out string json);

                ProcOpPhaseSaveState ret = new ProcOpPhaseSaveState();
                ret.LoadFromJson(json);

                return ret;
            }

            return null;
        }
    }
}
