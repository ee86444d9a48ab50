/*
 * Serializable per-run settings for a procedural operation: intro art, the stage list, time
 * limits, event cards, the player commander setup, localization key prefixes and balance values.
 * The post-phase handler reads the refit, VP threshold and pullback values from here.
 */
using System;
using System.Collections.Generic;
using meldefen.Regiments.Commanders;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    [Serializable]
    public class ProcOpRunParametersInstance
    {
        //Intro
        public int startingDay;
        public Sprite campImage;
        public Sprite coalitionImage;
        [Space(15)]
        public ProcOpParameters wfParameters;
        public GameObject stageIntroMapPrefab;

        public ProcOpEconomicsParameters economics;

        //Game
        public List<ProcOpStageParams> stages;
        public List<OpTimeLimit> timeLimits;
        public ProcOpPhaseList phaseList;

        [Space(15)]
        public List<EventCardParametersBase> eventCards;

        [Space(15)]
        public CombinedCmdrSetup playerCmdrSetup;

        [Space(15)]
        public OpStartingPoints startingPoints;


        //Descriptions
        public string objectivesLocID = "LS_OpDesc_Objectives_";
        public string timeLimitsLocID = "LS_OpDesc_TimeLimits_";
        public string defeatTextLocID = "LS_OpDesc_Defeat_";
        public string victoryTextLocID = "LS_OpDesc_Victory_";

        public string formationDescLocID = "LS_OpUnit_";
        public string parentDescLocID = "LS_OpParent_";
        public eFormationSize plrFormationSize = eFormationSize.Regiment;

        public string iconDescString = "187";

        public bool fullPostPhaseRefit = true;
        public bool allowPostPhaseRespawn = true;

        /// <summary>
        /// Read from low to high by the operation result check: below Minor is a defeat, and each
        /// threshold reached raises the result by one grade. VP_MaxTotal_ForReference is not part
        /// of that check.
        /// </summary>
        [Space(15)]
        public int VP_MinorVictory = 100;
        public int VP_MajorVictory = 150;
        public int VP_TotalVictory = 200;
        public int VP_MaxTotal_ForReference = 250;

        [Space(10)]
        //Balance variables
        public float zoneCapTime = 35f;

        /// <summary>
        /// A platoon farther than 450 from its nearest friendly node is pulled back to between 250
        /// and 350 from it. The exact distance scales with how far into the first range it was.
        /// </summary>
        public FloatRange zonePullbackFromRange = new(450f, 1000f);
        public FloatRange zonePullbackToRange = new(250f, 350);

        [Space(10)]
        public float[] difficultyMults = {.75f, 1f, 1.15f, 1.33f};

        /// <summary>
        /// Indexes by the enum's integer value, so every difficulty value needs an entry; the four
        /// defaults cover indices 0 to 3.
        /// </summary>
        public float GetDifficultyMult(eModeDifficulty difficulty) => difficultyMults[(int)difficulty];
    }
}
