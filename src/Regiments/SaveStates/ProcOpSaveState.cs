/*
 * Tracks one operation run as a whole: save version, furthest phase reached, hours passed, run
 * parameters, difficulty, advanced rules, random seed and final result.
 */
using UnityEngine;

using meldefen.Regiments.GameModes;
using System;

namespace meldefen.Regiments.SaveStates
{
    [Serializable]
    public class ProcOpSaveState : SaveStateBase
    {
        public int
            saveVersion;

        public int
            phaseProgress = 0,
            hoursPassed = 0;

        public ProcOpRunParametersSaveState
            procOpRunData;

        public eModeDifficulty difficulty = eModeDifficulty.Medium;

        public AdvancedRulesData advRulesData = new AdvancedRulesData();

        public int rngSeed = UNDEF; //!<random Seed for this individual op run instance. Can be used to repeat a run exactly

        public bool isFinished = false;
        public eOpResult result;

        #region Queries
        /// <summary>
        /// Adds the elapsed hours to the run's starting hours, e.g. 54 starting hours plus 10
        /// passed gives 64.
        /// </summary>
        public int totalHoursPassed { get { return this.procOpRunData.totalStartingHours + this.hoursPassed; } }
        #endregion // Queries
        public void Finalize(eOpResult result)
        {
            isFinished = true;
            this.result = result;
        }

        public void Save(eSaveSlot slot, int phase, bool overwritePhase)
        {
            // Without overwrite, progress only moves forward: at 3, saving phase 2 keeps 3 and
            // saving 5 gives 5. With overwrite, phase 2 sets it to 2.
            this.phaseProgress = overwritePhase ? phase : Mathf.Max(this.phaseProgress, phase);
        }

        public void Clear()
        {
            // Resets only the seed, progress and advanced rules; hours, difficulty and result keep
            // their values.
            this.rngSeed = UNDEF;
            this.phaseProgress = 0;
            this.advRulesData = new AdvancedRulesData();
        }
    }
}
