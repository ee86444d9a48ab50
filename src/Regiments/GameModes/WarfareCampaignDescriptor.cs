/*
 * Asset describing one campaign. It holds a prerequisite campaign, images, parameter assets, the
 * ordered stages, time limits and phase list, event cards, the player commander setup,
 * localization key prefixes, starting points, post-phase refit and respawn flags, VP victory
 * thresholds, zone capture and pullback tuning, and per-difficulty multipliers. GetDifficultyMult
 * is its only logic. The spawn, TA and veterancy code in this document calls it to scale its
 * values.
 */
using meldefen.Localization;
using meldefen.Mapping.GPPoints;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GUI;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace meldefen.Regiments.GameModes {
    [CreateAssetMenu(menuName = "Gameplay/GameMode/WarfareCampaignDescriptor")]
    public class WarfareCampaignDescriptor : ScriptableObject {
        public bool IS_DUMMY;
        public WarfareCampaignDescriptor prerequisite;
        public bool HasDefensiveStageHint;

        public string chapterID = "IVI";

        public Sprite campImage;
        public Sprite coalitionImage;

        [Space(15)]
        public WarfareParameters wfParameters;
        public GameObject stageIntroMapPrefab;

        public WarfareEconomicsParameters economics;
        public List<WarfareStageDescriptor> stages;

        public List<OpTimeLimit> timeLimits;
        public WarfarePhaseList phaseList;

        public bool isSkippable = true;

        [Space(15)]
        public List<EventCardParametersBase> eventCards;
        [Space(15)]
        public CombinedCmdrSetup playerCmdrSetup;

        /// <summary>
        /// The localization fields default to key prefixes ending in an underscore and are stored
        /// unchanged here.
        /// </summary>
        public string operationNameLocID = "LS_OpName_";
        public string dates = "1 - 4";
        public string month = "LS_Month_June";
        public string dateYear = "1989";

        public string operationDescLocID = "LS_OpDesc_Short_";
        public string operationLongDescLocID = "LS_OpDesc_Long_";
        public string objectivesLocID = "LS_OpDesc_Objectives_";
        public string timeLimitsLocID = "LS_OpDesc_TimeLimits_";
        public string defeatTextLocID = "LS_OpDesc_Defeat_";
        public string victoryTextLocID = "LS_OpDesc_Victory_";
        public string formationDescLocID = "LS_OpUnit_";
        public string parentDescLocID = "LS_OpParent_";
        public eFormationSize plrFormationSize = eFormationSize.Regiment;
        public string iconDescString = "187";
        [Space(15)]

        public OpStartingPoints startingPoints = new OpStartingPoints();
        public bool fullPostPhaseRefit = true;
        public bool allowPostPhaseRespawn = true;

        [Space(15)]
        public int VP_MinorVictory = 100;
        public int VP_MajorVictory = 150;
        public int VP_TotalVictory = 200;
        public int VP_MaxTotal_ForReference = 250;

        [Space(10)]
        public float zoneCapTime = 35;
        /// <summary>
        /// Default ranges for zone pullback distances: from 450–1000 and to 250–350.
        /// </summary>
        public FloatRange zonePullbackFromRange = new FloatRange(450, 1000);
        public FloatRange zonePullbackToRange = new FloatRange(250, 350);

        [Space(10)]
        public float[] difficultyMults = new []{ 0.75f, 1f, 1.15f, 1.33f };

        /// <summary>
        /// Indexes directly with the cast enum, so a difficulty whose value is beyond the array's
        /// length throws IndexOutOfRangeException. The array needs an entry for each difficulty.
        /// </summary>
        public float GetDifficultyMult(eModeDifficulty difficulty) {
            return difficultyMults[(int)difficulty];
        }
    }
}
