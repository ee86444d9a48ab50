/*
 * Base for one save slot: it holds the slot identity and load flags, raises a change event, and
 * implements the per-phase file layout that derived records fill through the abstract JSON hooks.
 * Every phase-file loop covers indices 0..98, whatever the slot's progress, and phase files come
 * in pristine/adjusted pairs named through SaveUtils.
 */
using System;
using System.Linq;
using meldefen.Regiments.GameModes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace meldefen.Regiments.SaveStates
{
    [System.Serializable]
    public abstract class SaveSlotBase
    {
        #region Metadata
        public eSaveSlot saveSlot;
        public abstract eSaveType saveType { get; }
        public bool isMatchingVersion;
        public bool isLoadedCorrectly;

        public abstract bool isEmptySlot { get; }
        #endregion

        /// <summary>
        /// A slot is usable only when it both loaded without error and has a supported version.
        /// </summary>
        public bool isValidSlot => isMatchingVersion && isLoadedCorrectly;
        public event Action SaveSlotRecordChanged;

        //Steam folder 
        public void MoveFilesToSteamFolder()
        {
            //CampState
            string fileName = SaveUtils.slotToFileName(saveSlot, saveType);
            // With overWrite false a file is copied only when the target does not exist yet, and a
            // missing source is skipped, so files already in the new folder are never replaced.
            SaveUtils.CopyFile(SaveUtils.legacyFolder, SaveUtils.defaultFolder, fileName, fileName, false);

            // All 99 phase indices are tried because progress is not known here; absent ones are
            // skipped by CopyFile.
            for (int ii = 0; ii < 99; ++ii)
            {
                //StageStateS
                string fileNamePristine = SaveUtils.phaseToFileName(saveSlot, saveType, SaveUtils.phasePostfix(ii, true));
                string fileNameAdjusted = SaveUtils.phaseToFileName(saveSlot, saveType, SaveUtils.phasePostfix(ii, false));
                SaveUtils.CopyFile(SaveUtils.legacyFolder, SaveUtils.defaultFolder, fileNamePristine, fileNamePristine, false);
                SaveUtils.CopyFile(SaveUtils.legacyFolder, SaveUtils.defaultFolder, fileNameAdjusted, fileNameAdjusted, false);
            }

            //FinalStates
            string fileNameFinal = SaveUtils.phaseToFileName(saveSlot, saveType, SaveUtils.phaseFinalPostfix);
            SaveUtils.CopyFile(SaveUtils.legacyFolder, SaveUtils.defaultFolder, fileNameFinal, fileNameFinal, false);


        }

        //Specifics
        protected abstract void ClearData();
        protected abstract void ClearDataFrom(int headID);
        /// <summary>
        /// Returns the JSON for phase ii from the pristine set when isPristine, else from the
        /// adjusted set.
        /// </summary>
        protected abstract string GetPhaseSaveJSON(int ii, bool isPristine);
        protected abstract string GetFinalPhaseSaveJSON();

        //Save/Load Specifics ==============================================================
        protected virtual void ClearFiles(int from = 0)
        {
            // Deletes both variants of phases from..98, including the phase at from itself;
            // missing files are skipped by DeleteFile.
            for (int ii = from; ii < 99; ++ii)
            {
                string srcName = SaveUtils.phaseToFileName(saveSlot, saveType, SaveUtils.phasePostfix(ii, true));
                string adjName = SaveUtils.phaseToFileName(saveSlot, saveType, SaveUtils.phasePostfix(ii, false));

                SaveUtils.DeleteFile(srcName);
                SaveUtils.DeleteFile(adjName);
            }

            string finalName = SaveUtils.phaseToFileName(saveSlot, saveType, SaveUtils.phaseFinalPostfix);
            // The Final file is deleted on every call, whatever from is.
            SaveUtils.DeleteFile(finalName);
        }

        protected virtual void SavePhase(int ii, bool isPristine)
        {
            string fileName = SaveUtils.phaseToFileName(saveSlot, saveType, SaveUtils.phasePostfix(ii, isPristine));
            string json = GetPhaseSaveJSON(ii, isPristine);

            // A failed phase write becomes an exception, unlike the main-file write, which only
            // returns false.
            if (!SaveUtils.WriteToFile(fileName, json))
            {
                throw new UnityException($"SaveManagerException: Phase Save failed for {fileName}: {saveSlot} - phase {ii}");
            }
        }

        protected virtual void SaveFinalPhase()
        {
            string fileName = SaveUtils.phaseToFileName(saveSlot, saveType, SaveUtils.phaseFinalPostfix);
            string json = GetFinalPhaseSaveJSON();

            if (!SaveUtils.WriteToFile(fileName, json))
            {
                throw new UnityException($"SaveManagerException: Phase Save failed for {fileName}: {saveSlot}");
            }
        }

        protected virtual int GenerateRngSeed()
        { 
            // Unity's integer Range excludes the upper bound, so the seed is 100000..999998:
            // always six digits and never 0.
            return UnityEngine.Random.Range(100000, 999999);
        }

        //END OF Save/Load

        protected virtual void OnSaveSlotChanged()
        {
            // With no subscribers the null-conditional call does nothing.
            SaveSlotRecordChanged?.Invoke();
        }
    }
}
