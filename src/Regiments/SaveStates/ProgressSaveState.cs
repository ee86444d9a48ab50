/*
 * Keeps one record per operation, looked up by campDescGUID, holding the highest difficulty
 * reached and whether the operation was skipped.
 */
using System;
using System.Collections.Generic;

using meldefen.Regiments.GameModes;

namespace meldefen.Regiments.SaveStates
{
    [Serializable]
    public class ProgressSaveState : SaveStateBase
    {
        #region Lifecycle
        public ProgressSaveState()
        {
            this.records = new List<OpStateRecord>();
        }
        #endregion // Lifecycle

        #region Queries
        public OpStateRecord GetRecord(string campDescGUID)
        {
            // A linear search that returns the first match; on a miss it appends a default record
            // and returns it, so the call never returns null.
            OpStateRecord record = this.records.Find(r => r.campDescGUID == campDescGUID);
            if (record == null)
            {
                record = new OpStateRecord();
                this.records.Add(record);
            }

            return record;
        }
        #endregion Queries

        #region Data
        [Serializable]
        public class OpStateRecord
        {
            public string campDescGUID;
            public eModeDifficulty maxDifficulty;
            public bool wasSkipped;
        }
        public List<OpStateRecord>
            records;
        #endregion // Data
    }
}
