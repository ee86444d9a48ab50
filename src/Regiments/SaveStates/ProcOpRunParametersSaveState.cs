/*
 * Holds the tunable settings of one operation run: localisation key prefixes, player formation
 * size, starting day and hour, victory point thresholds, zone capture and pullback timings,
 * difficulty multipliers, and references to the stage, phase, event card, economics and player
 * setup assets. The Space attributes only group fields in the Unity inspector.
 */
using System.Collections.Generic;
using UnityEngine;

using meldefen.Regiments.GameModes;
using meldefen.Regiments.Commanders;

namespace meldefen.Regiments.SaveStates
{
    [System.Serializable]
    public class ProcOpRunParametersSaveState : SaveStateBase
    {
        public string
            operationNameLocID = "LS_OpName_",
            operationDescLocID = "LS_OpDesc_Short_",
            objectivesLocID = "LS_OpDesc_Objectives_",
            timeLimitsLocID = "LS_OpDesc_TimeLimits_",
            defeatTextLocID = "LS_OpDesc_Defeat_",
            victoryTextLocID = "LS_OpDesc_Victory_",
            formationDescLocID = "LS_OpUnit_",
            parentDescLocID = "LS_OpParent_";
        public eFormationSize plrFormationSize = eFormationSize.Regiment;
        public int
            startingDay,
            startingHours;
        public Sprite
            campImage,
            coalitionImage;
        public string iconDescString = "187";

        public bool
            fullPostPhaseRefit = true,
            allowPostPhaseRespawn = true;

        /// <summary>
        /// Victory thresholds in VPs, rising from minor to total victory.
        /// </summary>
        [Space(15f)]
        public int
            VP_MinorVictory = 100,
            VP_MajorVictory = 150,
            VP_TotalVictory = 200,
            VP_MaxTotal_ForReference = 250;

        [Space(10f)]
        public float
            zoneCapTime = 35;
        public FloatRange
            zonePullbackFromRange = new FloatRange(450f, 1000f),
            zonePullbackToRange = new FloatRange(250f, 350f);

        /// <summary>
        /// The array is indexed by difficulty, so it must keep four entries in Easy-to-Historical
        /// order; index 2 (Hard) gives 1.15.
        /// </summary>
        [Space(10f)]
        public float[]
            // Easy, Medium, Hard, Historical
            // also update index in: STR.GetDifficultyName & ModeDifficultySelector.Awake (buttons)
            difficultyMults = {0.75f, 1f, 1.15f,1.33f};

        /// <summary>
        /// Converts the start time into hours, e.g. day 2 at hour 6 gives 2 * 24 + 6 = 54;
        /// ProcOpSaveState.totalHoursPassed adds on top of it.
        /// </summary>
        public int totalStartingHours { get { return startingDay * 24 + startingHours; } }

        [Space(15f)]
        public ProcOpParameters wfParameters;

        public GameObject stageIntroMapPrefab;

        public ProcOpEconomicsParameters economics;

        public List<ProcOpStageParams> stages;
        public List<OpTimeLimit> timeLimits;

        public ProcOpPhaseList
            phaseList;

        [Space(15f)]
        public List<EventCardParametersBase> eventCards;

        [Space(15f)]
        public CombinedCmdrSetup playerCmdrSetup;
        [Space(15f)]
        public OpStartingPoints startingPoints;

        //////////////////////////////////////////////////////////////////////////
        public void Init()
        {
        }
        public void Save(ProcOpRunParametersInstance inst)
        {
        }
        public ProcOpRunParametersInstance Load()
        {
            return new ProcOpRunParametersInstance();
        }
    }
}
