/*
 * Stores one stage's settings as plain values. Assets are referenced by GUID strings and text by
 * localisation IDs, alongside flags, budgets and timings for the map, the player, and the blue and
 * red forces. ProcOpStageSaveState reads pointArrayIndexToUse and calls Load when it builds a
 * stage save.
 */
using UnityEngine;

using meldefen.Regiments.GameModes;

namespace meldefen.Regiments.SaveStates
{
    [System.Serializable]
    public class ProcOpStageParamsSaveState : SaveStateBase
    {
        // IDENTIFICATION
        public string
            locID;

        public string
            stageConceptID;

        public string[]
            extraInfoHints;

        // MAP
        [Space(10f)]
        public string
            mapDescriptorGUID;

        // SCRIPT GENERATION
        public string
            scriptsGUID;

        // ADVANCE CONDITION
        public string
            advanceConditionLocID = "";

        // POINT ARRAY
        public string pointArrayGUID;
        /// <summary>
        /// Chooses which point array of the stage parameters is used; ProcOpStageSaveState passes
        /// it to GetOpPointArray.
        /// </summary>
        public int pointArrayIndexToUse;

        // PLAYER
        public string
            playerBuildListGUID;

        // NOTIFICATIONS PARAMS
        [Space(10f)]
        public bool
            notifyAboutAttacks = true,
            notifyMessageAsCounterAttacks = true;

        // MISC PARAMS
        [Space(10f)]
        public bool
            overrideTimeLimits,
            allowBuilding = true,
            allowDeployment,
            allowBorderDeployment = false,
            autoEntrench = false,
            VPsAsExit = false,
            winStageByVPs = false,
            earlyEndPhaseByDefeatingAttacks = false,
            winStageByTakingAllNodes = false,
            loseStageByLosingAllNodes = false,
            hasAdvanceCondition = false;

        public int
            timeLimitMinutes = 30;

        public FloatRange
            extraTimePerNode = new FloatRange(0f, 0f);

        //---------------------------
        // BLUE PARAMS
        [Space(10f)]
        [Header("-----BLUE \nBlue Token Force")]
        public string
            blueTokenLocID;

        /// <summary>
        /// The blue and red sections follow the same layout: token force, garrison budgets, border
        /// garrison flag, garrison battlegroup GUID and mobile force setup. The Header attributes
        /// only label these sections in the inspector.
        /// </summary>
        public string
            blueTokenSpawnListGUID;

        public bool
            placeBlueTokenForce = true;

        /// <summary>
        /// Blue budgets come as a pair, one per zone and one per phase, both 150 by default.
        /// </summary>
        public float
            BlueGarrisonBudgetPerZone = 150,
            BlueRestoreBudgetPerPhase = 150;

        public bool allowBlueBorderGarrison = true;

        [Space(10f)]
        [Header("Blue Garrison")]
        public string
            BlueGarrisonBGGUID;

        public float
            UnitDPsToOPs = 0.01f;

        public int[]
            OPsForCompletion = { 50, 50, 35, 25 };

        [Space(10f)]
        [Header("Blue Mobile")]
        public string
            blueMobileForceSetupGUID;

        /// <summary>
        /// The blue mobile force label has a fixed default ID, whereas redMobLocID has none.
        /// </summary>
        public string
            blueMobLocID = "LS_WF_AlliesForce";

        //---------------------------
        // RED PARMAS
        [Space(20f)]
        [Header("-----RED \nRed Token Force")]
        public bool
            placeRedTokenForce = true;

        public string
            redTokenSpawnListGUID;

        /// <summary>
        /// Mirrors the blue budget pair for the red side.
        /// </summary>
        public float
            RedGarrisonBudgetPerZone = 150,
            RedRestoreBudgetPerPhase = 150;

        public bool allowRedBorderGarrison = true;

        [Space(10f)]
        [Header("Red Garrison")]
        public string
            redGarrisonBGGUID;

        [Space(10f)]
        [Header("Red Mobile")]
        public string
            enyMobileForceSetupGUID;

        public float[]
            mobileVetPercentages = { .3f, .3f, .4f }; // fractions needn't add up to one, they'll be normalized ina weigthed rng

        public string
            redMobLocID,
            redMobForceSpawnListGUID;

        public string
            redMobForceSpawnLimitsGUID;

        public string
            redTAListGUID;

        public float RedTAPerSecond = 0.1f;

        //////////////////////////////////////////////////////////////////////////
        public ProcOpStageParams Load()
        {
            return new ProcOpStageParams();
        }
    }
}
