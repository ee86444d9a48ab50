/*
 * Serializable description of one operation stage: map and scripts, which point array to use, the
 * player build list, timing, OP rewards, stage win and lose rules, and the token, garrison and
 * mobile forces of each side. Its methods return the chosen point array, the stage's VP total and
 * veteran ratios scaled by difficulty.
 */
using System;
using System.Linq;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.MissionScript;
using meldefen.Regiments.SceneManagement;
using UnityEngine;
using UnityEngine.Rendering;

namespace meldefen.Regiments.GameModes
{
    [Serializable]
    public class ProcOpStageParams
    {
        public string locID;
        public string stageConceptID;
        public string[] extraInfoHints;


        [Space(10)]
        public MapDescriptor mapDescriptor;
        public ProcOpStageScripts scripts;

        public GameObject pointArrayPrefab;
        /// <summary>
        /// Limited to 0 to 10 in the inspector; it picks the point array that the VP sum uses.
        /// </summary>
        [Range(0, 10)]
        public int wfPointArrayIndexToUse;

        public BuildListParameters playerBuildList;

        [Space(10)]
        public bool overrideTimeLimits;
        public int timeLimitMinutes = 30;
        public FloatRange extraTimePerNode = new(0f, 0f);

        public float UnitDPsToOPs = 0.01f;
        /// <summary>
        /// One entry per difficulty index, read as OPsForCompletion[(int)difficulty] when a stage
        /// is advanced. It needs at least as many entries as there are difficulty values.
        /// </summary>
        public int[] OPsForCompletion = { 50, 50, 35, 25 };

        public bool allowDeployment;
        public bool allowBorderDeployment;
        public bool autoEntrench;
        public bool VPsAsExit;
        public bool winStageByVPs;
        public bool earlyEndPhaseByDefeatingAttacks;
        public bool winStageByTakingAllNodes;
        public bool loseStageByLosingAllNodes;
        public bool hasAdvanceCondition;            //Should VPs count toward end of the stage, or do we need attacks to be defeated
        [Space(10)]
        public bool notifyAboutAttacks = true;
        public bool notifyMessageAsCounterAttacks = true;
        public bool allowBuilding = true;
        public string advanceConditionLocID = "";

        [Space(10)]
        [Header("-----BLUE \nBlue Token Force")]
        public string blueTokenLocID;
        public bool placeBlueTokenForce = true;
        public SpawnList blueTokenSpawnList;

        [Space(10)]
        [Header("Blue Garrison")]
        public ProcOpGarrisonParameters BlueGarrisonBG;

        public float BlueGarrisonBudgetPerZone = 150;
        public float BlueRestoreBudgetPerPhase = 150f;
        public bool allowBlueBorderGarrison = true;

        [Space(10)]
        [Header("Blue Mobile")]
        public CombinedCmdrSetup blueMobileForceSetup;
        public string blueMobLocID = "LS_WF_AlliesForce";

        [Space(20)]
        [Header("-----RED \nRed Token Force")]
        public bool placeRedTokenForce = true;
        public SpawnList redTokenSpawnList;

        [Space(10)]
        [Header("Red Garrison")]
        public ProcOpGarrisonParameters redGarrisonBG;

        public float RedGarrisonBudgetPerZone = 150;
        public float RedRestoreBudgetPerPhase = 150f;
        public bool allowRedBorderGarrison = true;

        [Space(10)]
        [Header("Red Mobile")]
        public CombinedCmdrSetup enyMobileForceSetup;
        /// <summary>
        /// Only the first three entries are read, by GetAdjMobileVetPercentages.
        /// </summary>
        public float[] mobileVetPercentages = { .3f, .3f, .4f };

        [Header("Don't use Skirmish Forces - remove TFs first!")]
        public string redMobLocID;
        public SpawnList redMobForceSpawnList;
        public SpawnLimits redMobForceSpawnLimits;
        public TAList redTAList;
        public float RedTAPerSecond = .1f;



        /// <summary>
        /// Passing true also searches inactive children, so the array component can sit on a
        /// disabled object.
        /// </summary>
        public OpPA GetOpPointArray(int indexToUse)
        {
            return pointArrayPrefab.GetComponentInChildren<ProcOpPAArray>(true).GetPA(indexToUse);
        }

        public int GetVPSum()
        {
            // Gathers the script chains from the records of every phase in this stage and passes
            // them, with the prefab and array index, to the VP summing utility.
            var stageScartChains = scripts.phaseScripts.Select(ps => ps.scriptChainRecords).ToFlatList().Select(r => r.scriptChain).ToList();
            
            return WarfareUtils.GetCleanStageVPSum(pointArrayPrefab, wfPointArrayIndexToUse, stageScartChains);
        }

        /// <summary>
        /// Each of the first three ratios is multiplied by diffMod and clamped to 0 to 1. With the
        /// defaults and diffMod 1.33, 0.3 becomes 0.399 and 0.4 becomes 0.532; with diffMod 3, 0.4
        /// would give 1.2, which clamps to 1.
        /// </summary>
        public float[] GetAdjMobileVetPercentages(float diffMod)
        {
            var dest = new float[3];

            for (int i = 0; i < 3; ++i)
            {
                dest[i] = Mathf.Clamp01(mobileVetPercentages[i] * diffMod);
            }

            return dest;
        }
    }
}
