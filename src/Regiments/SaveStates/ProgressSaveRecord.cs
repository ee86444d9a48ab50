using System.Linq;
using UnityEngine;
using meldefen.Regiments.GameModes;

namespace meldefen.Regiments.SaveStates
{
    /// <summary>
    /// Owns the campaign progress file and announces each change through ProgressSaveChanged.
    /// </summary>
    [System.Serializable]
    public class ProgressSaveRecord
    {
        [SerializeField] private ProgressSaveState
            progressSave;

        public event System.Action ProgressSaveChanged;

        //////////////////////////////////////////////////////////////////////////
        public void Clear(bool clearFiles = true)
        {
            // Data is reset even when files are kept, so clearFiles false only empties memory.
            this.ClearData();
            if (clearFiles)
            {
                this.ClearFiles();
                // Writing right after deleting leaves an empty progress file on disk.
                this.Save();
            }

            ProgressSaveChanged?.Invoke();
        }
        //////////////////////////////////////////////////////////////////////////
        public void Load()
        {
            {
                string fileName = SaveUtils.PSaveFileName;
                // A legacy progress file is copied only when the current one is missing, so an
                // existing file is never overwritten.
                if (!SaveUtils.FileExists(fileName) && SaveUtils.FileExists(SaveUtils.legacyPSaveFileName))
                {
                    SaveUtils.CopyFile(SaveUtils.legacyPSaveFileName, fileName, overWrite: true);
                }

                if (!SaveUtils.FileExists(fileName))
                {
                    // An empty progress file is created when none exists, so the read below has a
                    // file.
                    SaveUtils.EnsureFileExists(fileName);
                    this.progressSave = new ProgressSaveState();
                    SaveUtils.WriteToFile(fileName, this.progressSave.ToJson());
                }

                SaveUtils.LoadFromFile(fileName, out string data);

                this.progressSave = new ProgressSaveState();
                this.progressSave.LoadFromJson(data);
                // A record with a completion difficulty above zero is not kept as skipped.
                this.progressSave.records.Where(r => r.wasSkipped && r.maxDifficulty > 0).ForEach(r => r.wasSkipped = false);
            }

            ProgressSaveChanged?.Invoke();
        }
        //////////////////////////////////////////////////////////////////////////
        public void Save()
        {
            string fileName = SaveUtils.PSaveFileName;
            bool success = SaveUtils.WriteToFile(fileName, this.progressSave.ToJson());
            // A failed write throws instead of returning, so callers of Clear, AddResult and Skip
            // see it as an exception.
            if (!success)
                throw new UnityEngine.UnityException("SaveManagerException: Progress Save failed for " + fileName);
        }
        //////////////////////////////////////////////////////////////////////////
        public void MoveFilesToSteamFolder()
        {
            SaveUtils.CopyFile(SaveUtils.legacyFolder, SaveUtils.defaultFolder, SaveUtils.legacyPSaveFileName, SaveUtils.PSaveFileName, true);
        }

        #region Helpers
        private void ClearData()
        {
            this.progressSave = new ProgressSaveState();
        }
        private void ClearFiles(int from = 0)
        {
            SaveUtils.DeleteFile(SaveUtils.PSaveFileName);
        }
        #endregion Helpers

        #region Queries
        public ProgressSaveState.OpStateRecord Find(WarfareCampaignDescriptor campDesc)
        {
            string guid = GUIDManager.SOtoGuid(campDesc);
            // Returns null when the operation has no record.
            return this.progressSave.records.Find(r => r.campDescGUID == guid);
        }
        //---
        public bool IsCompleted(WarfareCampaignDescriptor campDesc)
        {
            string guid = GUIDManager.SOtoGuid(campDesc);
            // Any record counts, so a skipped operation also reads as completed.
            return this.progressSave.records.Exists(r => r.campDescGUID == guid);
        }
        #endregion Queries

        #region Actions
        public void AddResult(WarfareSaveState campSave, eOpResult result)
        {
            // Unfinished runs leave progress untouched.
            if (result == eOpResult.NOT_COMPLETED)
                return;

            // Creates the record when missing, so each operation has at most one.
            ProgressSaveState.OpStateRecord record = this.progressSave.GetRecord(campSave.campDescGUID);
            record.wasSkipped = false;

            record.campDescGUID = campSave.campDescGUID;
            // Only a higher difficulty is stored; replaying easier keeps the best.
            if (record.maxDifficulty < campSave.difficulty)
                record.maxDifficulty = campSave.difficulty;

            this.Save();
            this.ProgressSaveChanged?.Invoke();
        }
        //---
        public void Skip(WarfareCampaignDescriptor campDesc)
        {
            string guid = GUIDManager.SOtoGuid(campDesc);

            ProgressSaveState.OpStateRecord record = this.progressSave.GetRecord(guid);
            // Set here because GetRecord leaves the GUID empty on a new record.
            record.campDescGUID = guid;
            record.wasSkipped = true;

            this.Save();
            this.ProgressSaveChanged?.Invoke();
        }
        #endregion
    }
}
