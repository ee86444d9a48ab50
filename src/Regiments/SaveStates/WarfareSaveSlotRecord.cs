/*
 * Represents one fixed-operation save slot on disk: the campaign state, two parallel lists of
 * per-phase saves and an optional final-state save. srcPhaseSaves keeps each phase's pristine
 * save, while adjPhaseSaves holds a working copy that RollbackChanges can reset from it. Init,
 * Clear and ClearNonHeadSaves reset the data in memory and on disk. AddPhaseSave grows both lists
 * one phase at a time. SaveToFiles and LoadFromFiles write and read the campaign file plus one
 * pristine and one adjusted file for every phase from 0 to phaseProgress. LoadFromFiles reports
 * its outcome through isLoadedCorrectly and isMatchingVersion instead of throwing.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments.GameModes;

namespace meldefen.Regiments.SaveStates
{
    [Serializable]
    public class WarfareSaveSlotRecord : SaveSlotBase
    {
        /// <summary>
        /// This save type feeds the file-name helpers, so the slot's file names follow from it.
        /// </summary>
        public override eSaveType saveType { get { return eSaveType.FixedOp; } }

        WarfareCampaignDescriptor _campDesc;
        /// <summary>
        /// The descriptor is looked up once from the stored GUID and cached; ClearData drops the
        /// cache, and an empty slot returns null.
        /// </summary>
        public WarfareCampaignDescriptor campDesc
        {
            get
            {
                if (_campDesc == null && !isEmptySlot)
                {
                    _campDesc = GUIDManager.GuidToSO<WarfareCampaignDescriptor>(campSaveState.campDescGUID);
                }
                return _campDesc;
            }
        }

        /// <summary>
        /// A slot counts as empty when no campaign GUID is stored.
        /// </summary>
        public override bool isEmptySlot { get { return campSaveState.campDescGUID.IsNullOrEmpty(); } }
        public WarfareSaveState campSaveState;
        public List<PhaseSaveState> srcPhaseSaves;
        public List<PhaseSaveState> adjPhaseSaves;
        public PhaseSaveState finalSave;

        /// <summary>
        /// ClearData leaves one entry in each phase list, so index 0 exists here. A null descriptor
        /// leaves the slot empty but still clears its files.
        /// </summary>
        public void Init(WarfareCampaignDescriptor campDesc, eModeDifficulty difficulty, AdvancedRulesData optionalRules)
        {
            ClearData();
            ClearFiles();

            if (campDesc != null)
            {
                campSaveState.saveVersion = WarfareSaveManager.active.currentSaveVersion;
                campSaveState.campDescGUID = GUIDManager.SOtoGuid(campDesc);
                campSaveState.difficulty = difficulty;
                campSaveState.advRulesData = optionalRules;
                campSaveState.rngSeed = GenerateRngSeed();
                srcPhaseSaves[0].Init(campDesc, campSaveState);

                adjPhaseSaves[0] = new PhaseSaveState();
                // The JSON round trip gives the adjusted save its own copy, so later edits leave
                // the pristine phase untouched.
                adjPhaseSaves[0].LoadFromJson(srcPhaseSaves[0].ToJson());
                SaveToFiles();
            }

            OnSaveSlotChanged();
        }
        /// <summary>
        /// With clearingSave set, SaveToFiles writes only the campaign file and skips phase files.
        /// </summary>
        public void Clear(bool clearFiles = true)
        {
            ClearData();
            if (clearFiles) { ClearFiles(); }

            campSaveState.saveVersion = WarfareSaveManager.active.currentSaveVersion;
            isLoadedCorrectly = true;
            isMatchingVersion = true;

            if (clearFiles){ SaveToFiles(true, clearingSave: true); }

            OnSaveSlotChanged();
        }

        /// <summary>
        /// Keeps phases 0 through headID, drops the final save and marks the campaign unfinished,
        /// both in memory and on disk.
        /// </summary>
        public void ClearNonHeadSaves(int headID)
        {
            ClearDataFrom(headID);
            finalSave = null;
            campSaveState.isFinished = false;

            ClearFiles(headID);
            SaveToFiles();
            OnSaveSlotChanged();
        }

        /// <summary>
        /// Phases must arrive in order. With 3 saves stored, phaseID 3 appends, phaseID 1 replaces
        /// an entry, and phaseID 5 throws.
        /// </summary>
        public void AddPhaseSave(PhaseSaveState phaseSave, PhaseSaveState phaseCopy, int phaseID)
        {
            int currLength = srcPhaseSaves.Count;

            if (currLength == phaseID)
            {
                srcPhaseSaves.Add(phaseSave);
                adjPhaseSaves.Add(phaseCopy);
                return;
            }
            if (currLength > phaseID)
            {
                srcPhaseSaves[phaseID] = phaseSave;
                adjPhaseSaves[phaseID] = phaseCopy;
                return;
            }
            throw new UnityException("Disconnected Phase save state: PhaseID " + phaseID + ", SaveSlot Phase Count " + currLength);
        }

        public void AddFinalStateSave(PhaseSaveState finalSave)
        {
            this.finalSave = finalSave;
        }
        public void RollbackChanges(int phase)
        {
            // Copies the pristine save into the adjusted one through JSON, throwing away changes
            // made to the adjusted state.
            adjPhaseSaves[phase].LoadFromJson(srcPhaseSaves[phase].ToJson());
        }

        public void SaveToFiles(bool dbgsilent = false, bool clearingSave = false)
        {
            // file name
            string fileName = SaveUtils.slotToFileName(saveSlot, saveType);

            // saving phases' specific stuff
            if (!clearingSave)
            {
                // The loop is inclusive, so phaseProgress 2 writes phases 0, 1 and 2, each as a
                // pristine file and an adjusted file; both lists need that many entries.
                for (int ii = 0; ii <= campSaveState.phaseProgress; ii++)
                {
                    SavePhase(ii, true);
                    SavePhase(ii, false);
                }
                // The final save is written only when it exists and is not a clean file.
                if (finalSave != null && !finalSave.isCleanFile) { SaveFinalPhase(); }
            }

            // saving the campaign State
            bool success = SaveUtils.WriteToFile(fileName, campSaveState.ToJson());
            if (success && !dbgsilent) { Debug.Log("Save successful: " + fileName + " file: " + saveSlot + " - PhaseCount " + campSaveState.phaseProgress); }
        }

        /// <summary>
        /// A missing file, an empty file and a version mismatch all return early with
        /// isLoadedCorrectly true, leaving the in-memory data as it was.
        /// </summary>
        public void LoadFromFiles(bool dbgsilent = false)
        {
            string campaignFileName = SaveUtils.slotToFileName(saveSlot, eSaveType.FixedOp);

            if (!SaveUtils.FileExists(campaignFileName))
            {
                isLoadedCorrectly = true;
                isMatchingVersion = true;
                return;
            }

            try
            {
                string jsonline;
                // If reading fails without throwing, nothing is changed and neither flag is set.
                if (SaveUtils.LoadFromFile(campaignFileName, out jsonline))
                {
                    if (jsonline.IsNullOrEmpty())
                    {
                        isLoadedCorrectly = true;
                        isMatchingVersion = true;
                        return;
                    }

                    // load the campaign save and its phases
                    WarfareSaveState tempCampSave = new WarfareSaveState();
                    // The data is parsed into a temporary object so that campSaveState is replaced
                    // only after the version check passes.
                    tempCampSave.LoadFromJson(jsonline);

                    // insert missing data
                    if (tempCampSave.advRulesData == null)
                    {
                        tempCampSave.advRulesData = new AdvancedRulesData();
                    }

                    // if the version is not right, skip everything, the campaign data has already been stored.
                    if (!WarfareSaveManager.active.IsSaveVersionValid(tempCampSave.saveVersion))
                    {
                        isLoadedCorrectly = true;
                        isMatchingVersion = false;
                        if (!dbgsilent) { Debug.Log("Loading file " + campaignFileName + ", slot " + saveSlot + ": Non-supported Save Version - " + tempCampSave.saveVersion); }
                        return;
                    }

                    // insert missing RNG seed
                    if (tempCampSave.rngSeed == 0 || tempCampSave.rngSeed == SaveStateBase.UNDEF)
                    {
                        tempCampSave.rngSeed = GenerateRngSeed();
                    }

                    // load all the data
                    campSaveState = tempCampSave;
                    srcPhaseSaves.Clear();
                    adjPhaseSaves.Clear();
                    for (int ii = 0; ii <= tempCampSave.phaseProgress; ii++)
                    {
                        srcPhaseSaves.Add(LoadPhase(ii, true));
                        adjPhaseSaves.Add(LoadPhase(ii, false));
                    }

                    finalSave = LoadFinalPhase();

                    OnSaveSlotChanged();
                    isLoadedCorrectly = true;
                    isMatchingVersion = true;
                    if (!dbgsilent) { Debug.Log("Loading file " + campaignFileName + ", slot " + saveSlot + ": Load succesful. PhaseCount " + tempCampSave.phaseProgress); }
                }

            }
            catch (Exception e)
            {
                // Any exception, including a phase file that fails to load, marks the slot as not
                // loaded correctly.
                isLoadedCorrectly = false;
                isMatchingVersion = false;
                if (!dbgsilent) { Debug.Log("Loading file " + campaignFileName + ", slot " + saveSlot + ": Loading exception \n " + e); }
            }

        }

        protected override void ClearData()
        {
            _campDesc = null;
            // Each list is reset to a single blank phase, which Init relies on.
            campSaveState = new WarfareSaveState();
            campSaveState.Clear();
            adjPhaseSaves = new List<PhaseSaveState>();
            adjPhaseSaves.Add(new PhaseSaveState());
            srcPhaseSaves = new List<PhaseSaveState>();
            srcPhaseSaves.Add(new PhaseSaveState());
            finalSave = null;
        }

        protected override void ClearDataFrom(int headID)
        {
            campSaveState.phaseProgress = headID;

            // Trims both lists to headID + 1 entries: 5 entries and headID 2 leave phases 0 to 2.
            while (srcPhaseSaves.Count - 1 > headID)
            {
                srcPhaseSaves.RemoveAt(srcPhaseSaves.Count - 1);
            }
            while (adjPhaseSaves.Count - 1 > headID)
            {
                adjPhaseSaves.RemoveAt(adjPhaseSaves.Count - 1);
            }
        }

        /// <summary>
        /// isPristine selects the source list; otherwise the adjusted copy is serialized.
        /// </summary>
        protected override string GetPhaseSaveJSON(int ii, bool isPristine)
        {
            return (isPristine ? srcPhaseSaves[ii] : adjPhaseSaves[ii]).ToJson();
        }
        protected override string GetFinalPhaseSaveJSON()
        {
            return finalSave.ToJson();
        }

        PhaseSaveState LoadPhase(int ii, bool loadPristine)
        {
            string phaseFileName = SaveUtils.phaseToFileName(saveSlot, saveType, SaveUtils.phasePostfix(ii, loadPristine));

            // The file is created if missing before reading; a failed read throws, and
            // LoadFromFiles catches it.
            SaveUtils.EnsureFileExists(phaseFileName);

            string jsonline;
            if (SaveUtils.LoadFromFile(phaseFileName, out jsonline))
            {
                PhaseSaveState phaseSave = new PhaseSaveState();
                phaseSave.LoadFromJson(jsonline);

                return phaseSave;
            }

            throw new UnityException("SaveManagerException: Phase Load failed for " +
                phaseFileName + ": " + saveSlot + " - phase " + ii);
        }

        /// <summary>
        /// The final save is optional, so a missing file gives null. The read result is not checked
        /// before parsing.
        /// </summary>
        PhaseSaveState LoadFinalPhase()
        {
            string phaseFileName = SaveUtils.phaseToFileName(saveSlot, saveType, SaveUtils.phaseFinalPostfix);

            if (SaveUtils.FileExists(phaseFileName))
            {
                string jsonline;
                SaveUtils.LoadFromFile(phaseFileName, out jsonline);
                PhaseSaveState phaseSave = new PhaseSaveState();
                phaseSave.LoadFromJson(jsonline);

                return phaseSave;
            }

            return null;
        }
    }
}
