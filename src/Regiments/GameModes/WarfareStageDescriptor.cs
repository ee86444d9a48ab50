/*
 * Holds the editor-built settings for one Warfare stage as an asset: map, scripts, point arrays,
 * deployment rules, blue and red forces, and point rewards. A few helpers derive values from those
 * fields: the point array chosen by index, the stage VP sum across all phase script chains, and
 * mobile veteran percentages scaled by a difficulty factor.
 */
using System;
using System.Linq;
using UnityEngine;
using meldefen.Regiments.SceneManagement;
using meldefen.Localization;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.MissionScript;

namespace meldefen.Regiments.GameModes
{
    [CreateAssetMenu(menuName = "Gameplay/GameMode/WarfareStageDescriptor")]
    public class WarfareStageDescriptor : ScriptableObject
    {
        //*** Regiments Mission Data ***
        /// <summary>
        /// Point to the correct LangSheet
        /// </summary>
        
        public string locID;

        public string stageConceptID;

        public int timeLimitMinutes = 30;

        /// <summary>
        /// Each string should be a localization ID key.
        /// </summary>
        public string[] extraInfoHints;

        public FloatRange extraTimePerNode = new FloatRange(0f, 0f);

        //*** Regiments MapDefinition Data ***
        [Space(10)]
        public MapDescriptor mapDescriptor;

        public WarfareStageScripts scripts;

        public GameObject pointArrayPrefab;

        [Range(0, 10)]
        public int wfPointArrayIndexToUse;

        public BuildListParameters playerBuildList;

        [Space(10)]
        public bool overrideTimeLimits;
        
        public bool allowDeployment;
        public bool allowBorderDeployment;
        public bool autoEntrench;
        public bool VPsAsExit;
        public bool winStageByVPs;
        public bool earlyEndPhaseByDefeatingAttacks;
        public bool winStageByTakingAllNodes;
        public bool loseStageByLosingAllNodes;
        public bool hasAdvanceCondition;

        public float UnitDPsToOPs = 0.01f;

        /// <summary>
        /// The post-phase handler indexes this array by the difficulty enum's integer value, so it
        /// needs one entry per difficulty level.
        /// </summary>
        public int[] OPsForCompletion = { 50, 50, 35, 25 };

        [Space(10)]
        public bool notifyAboutAttacks = true;

        public bool notifyMessageAsCounterAttacks = true;

        public bool allowBuilding = true;

        /// <summary>
        /// A value of -1 is the default.
        /// </summary>
        public int preventEarlyExitBeforePhase = -1;

        public string advanceConditionLocID = "";

        [Space(10)]
        [Header("-----BLUE \nBlue Token Force")]
        public string blueTokenLocID;
        public SpawnList blueTokenSpawnList;

        public bool placeBlueTokenForce = true;

        [Space(10)]
        [Header("Blue Garrison")]
        public WarfareGarrisonParameters BlueGarrisonBG;

        public float BlueGarrisonBudgetPerZone = 150;

        public float BlueRestoreBudgetPerPhase = 150;

        public bool allowBlueBorderGarrison = true;

        public string blueMobLocID = "LS_WF_AlliesForce";
        [Space(10)]
        [Header("Blue Mobile")]
        public CombinedCmdrSetup blueMobileForceSetup;

        [Space(20)]
        [Header("-----RED \nRed Token Force")]
        public bool placeRedTokenForce = true;
        public SpawnList redTokenSpawnList;

        [Space(10)]
        [Header("Red Garrison")]
        public WarfareGarrisonParameters redGarrisonBG;

        public float RedGarrisonBudgetPerZone = 150;

        public float RedRestoreBudgetPerPhase = 150;

        public bool allowRedBorderGarrison = true;

        [Space(10)]
        [Header("Red Mobile")]
        public CombinedCmdrSetup enyMobileForceSetup;


        [Header("Don't use Skirmish Forces - remove TFs first!")]
        public string redMobLocID;
        public SpawnList redMobForceSpawnList;
        public SpawnLimits redMobForceSpawnLimits;
        public TAList redTAList;

        /// <summary>
        /// GetAdjMobileVetPercentages reads exactly three entries, so this array must keep at least
        /// three.
        /// </summary>
        public float[] mobileVetPercentages = { 0.3f, 0.3f, 0.4f };

        public float RedTAPerSecond = 0.1f;

        /// <summary>
        /// Converts the per-second rate to an hour-long figure: 0.1 × 60 × 60 gives "TA Per Phase:
        /// 360".
        /// </summary>
        string GetTAPerPhase => $"TA Per Phase: {(RedTAPerSecond * 60 * 60):0}";

        public OpPA GetOpPointArray()
        {
            return GetOpPointArray(wfPointArrayIndexToUse);
        }

        public OpPA GetOpPointArray(int indexToUse)
        {
            // Passes true so the WarfarePAArray is also found on inactive children of the prefab.
            return pointArrayPrefab.GetComponentInChildren<WarfarePAArray>(true).GetPA(indexToUse);
        }

        public int GetVPSum()
        {
            // Gathers the script chains from every phase of the stage into one flat list, so the
            // VP sum covers all of them.
            var scriptChains = scripts.phaseScripts.Select(ps => ps.scriptChainRecords).ToFlatList().Select(r => r.scriptChain).ToList();
            return WarfareUtils.GetCleanStageVPSum(pointArrayPrefab, wfPointArrayIndexToUse, scriptChains);
        }

        /// <summary>
        /// Scales each percentage by diffMod and clamps it to 0–1. With a factor of 1.5, 0.4
        /// becomes 0.6; with a factor of 3, 0.4 becomes 1.2 and clamps to 1. The stored array is
        /// left unchanged.
        /// </summary>
        public float[] GetAdjMobileVetPercentages(float diffMod)
        {
            float[] adjusted = new float[3];

            for (int i = 0; i < 3; i++)
                adjusted[i] = Mathf.Clamp01(mobileVetPercentages[i] * diffMod);

            return adjusted;
        }
    }
}
