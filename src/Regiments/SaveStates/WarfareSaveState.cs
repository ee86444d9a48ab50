/*
 * Campaign-level save record holding the version, campaign GUID, difficulty, advanced rules, phase
 * progress, result and RNG seed.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;
using meldefen.Regiments.GameModes;

namespace meldefen.Regiments.SaveStates
{
    [Serializable]
    public class WarfareSaveState : SaveStateBase
    {
        public int saveVersion;
        public string campDescGUID;
        public eModeDifficulty difficulty = eModeDifficulty.Medium;
        public AdvancedRulesData advRulesData = new AdvancedRulesData();

        public int phaseProgress;

        public bool isFinished;
        public eOpResult result;

        public int rngSeed = UNDEF;

        public void Finalize (eOpResult result) { isFinished = true; this.result = result; }

        /// <summary>
        /// Only progress changes here: with progress 4 and phase 2, overwriting gives 2 and
        /// otherwise it stays 4.
        /// </summary>
        public void Save(eSaveSlot slot, int phase, bool overwritePhase)
        {
            // update progress
            phaseProgress = overwritePhase ? phase : Mathf.Max(phaseProgress, phase);
        }

        /// <summary>
        /// Difficulty, saveVersion, isFinished and result keep their values after a clear.
        /// </summary>
        public void Clear()
        {
            campDescGUID = "";
            rngSeed = UNDEF;

            // progress
            phaseProgress = 0;
            advRulesData = new AdvancedRulesData();
        }
    }
}
