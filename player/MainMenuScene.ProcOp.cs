/*
 * Builds the procedural-operation screens and the one run of assets they use. MakeProcOpMenu first
 * has MakeScreens create the five screen groups and their entry button, then adds each screen's
 * panel under its group in menuGroups. Only then does it build the run data (ProcOpRun) and the
 * debug loader (ProcOpLoader), which reads that run. ProcOpRun reads the playerSetup and map
 * fields and the scene's SkirmishTFList as they stand at the call, so these have to be in place
 * before MakeProcOpMenu runs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using meldefen.Localization;
using meldefen.Regiments;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.AI;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.Menu.GUI;
using meldefen.Regiments.Menu.GUI.CampaignMenu;
using meldefen.Regiments.Menu.GUI.SkirmishMenu;
using meldefen.Regiments.SaveStates;
using meldefen.Regiments.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Player
{
    /// <summary>
    /// The procedural operation (ProcOp) screens of the first scene and the one ProcOp asset set:
    /// one stage on the skirmish map, one phase, economics and the player's commander setup.
    /// </summary>
    public partial class MainMenuScene
    {
        /// <summary>
        /// The markers handed to MakeScreens; the panels below look up menuGroups by these markers,
        /// so each needs its entry there.
        /// </summary>
        public static readonly eCanvasMarkers[] ProcOpScreens =
        {
            eCanvasMarkers.ProcOpSlots, eCanvasMarkers.ProcOpSetup, eCanvasMarkers.ProcOpPhases,
            eCanvasMarkers.ProcOpPhaseManagement, eCanvasMarkers.ProcOpResults,
        };

        public Button procOpButton;
        /// <summary>
        /// The same transform as the slots menu's layout, kept so other code can reach it without
        /// going through the menu.
        /// </summary>
        public Transform procOpSlotsLayout;
        /// <summary>The ProcOp asset set, as a run's data holds it.</summary>
        public ProcOpRunParametersSaveState procOpRun;
        public ProcOpDebugLoader procOpDebugLoader;

        void MakeProcOpMenu()
        {
            // This comes first because every menuGroups lookup below reads a group that
            // MakeScreens has just made.
            procOpButton = MakeScreens("ProcOpButton", ProcOpScreens);

            var slots = Add<ProcOpSaveSlotsMenu>("ProcOpSaveSlotsMenu", menuGroups[eCanvasMarkers.ProcOpSlots].gameObject);
            slots.layout = procOpSlotsLayout = Child(slots.gameObject, "Layout");
            slots.slotPrefab = RootPrefab<ProcOpSaveSlot>("ProcOpSaveSlot");

            Add<ProcOpRunSetupPanel>("ProcOpRunSetupPanel", menuGroups[eCanvasMarkers.ProcOpSetup].gameObject);

            var phases = Add<ProcOpMenuPhasesList>("ProcOpMenuPhasesList", menuGroups[eCanvasMarkers.ProcOpPhases].gameObject);
            phases.layout = Child(phases.gameObject, "Layout");
            phases.phasePrefab = RootPrefab<ProcOpPhaseSaveItem>("ProcOpPhaseSaveItem");
            // The phases list and the results screen each get their own ResultsHeader object under
            // their own panel.
            phases.resultsHeader = Add<OpResultsHeader>("ResultsHeader", phases.gameObject);

            var results = Add<ProcOpResults>("ProcOpResults", menuGroups[eCanvasMarkers.ProcOpResults].gameObject);
            results.resHeader = Add<OpResultsHeader>("ResultsHeader", results.gameObject);
            results.extraInfoLayout = Child(results.gameObject, "ExtraInfo");
            // An empty Heading child inside the extra-info layout.
            Child(results.extraInfoLayout.gameObject, "Heading");

            // The run is built before the loader, because ProcOpLoader reads
            // procOpRun.wfParameters and copies its fields.
            procOpRun = ProcOpRun();
            procOpDebugLoader = ProcOpLoader();
        }

        /// <summary>
        /// The debug loading manager's ProcOp loader: its setup holds the run's parameters and the
        /// run data as the scene's serializer sets them (phase 0 on stage 0, in slot 3).
        /// </summary>
        ProcOpDebugLoader ProcOpLoader()
        {
            var loader = Loader<ProcOpDebugLoader>(debugLoading.gameObject, procOpRun.wfParameters);
            // GetUninitializedObject skips every constructor and field initializer. Any field not
            // assigned below therefore stays at its default (null, zero or the enum's zero value).
            var gmSetup = (ProcOpGameModeSetup)RuntimeHelpers.GetUninitializedObject(typeof(ProcOpGameModeSetup));
            gmSetup.saveSlotToUse = eSaveSlot.Slot3;
            gmSetup.difficulty = eModeDifficulty.Medium;
            gmSetup.advRulesData = new AdvancedRulesData();
            gmSetup.eventCards = new List<EventCardParametersBase>();
            gmSetup.procOpSave = new ProcOpSaveState { procOpRunData = procOpRun };
            // These are the run's own objects, not copies: both the run and runParams point at the
            // same List instances, so a change through either one shows in the other.
            gmSetup.runParams = new ProcOpRunParametersInstance
            {
                wfParameters = procOpRun.wfParameters,
                economics = procOpRun.economics,
                stages = procOpRun.stages,
                timeLimits = procOpRun.timeLimits,
                phaseList = procOpRun.phaseList,
                eventCards = procOpRun.eventCards,
                playerCmdrSetup = procOpRun.playerCmdrSetup,
                startingPoints = procOpRun.startingPoints,
            };
            loader.gmSetup = gmSetup;
            RegisterGuids(procOpRun);
            return loader;
        }

        /// <summary>
        /// The ProcOp asset set in its plainest form: the mode's parameters, one stage on the
        /// skirmish map, a phase list of one phase in the map's atmosphere, economics, and the
        /// player's commander setup with the NATO force.
        /// </summary>
        ProcOpRunParametersSaveState ProcOpRun()
        {
            // Only the first force of each side is used. Each list needs at least one entry,
            // otherwise indexing throws ArgumentOutOfRangeException.
            var tfList = root.GetComponentInChildren<SkirmishTFList>(true);
            var natoForce = tfList.natoForces[0];
            var warpacForce = tfList.warpacForces[0];
            var income = Filled<IncomeParameters>("ProcOpIncome");
            var wfParameters = Filled<ProcOpParameters>("ProcOpParameters");
            // Both service AIs get a defensive planner. Further down, the blue mobile force is
            // defensive and the red mobile force offensive.
            wfParameters.blueServAI = AISetup("ProcOpBlueServ", Asset<DefensiveMissionPlanner>("DefensivePlanner"));
            wfParameters.redServAI = AISetup("ProcOpRedServ", Asset<DefensiveMissionPlanner>("DefensivePlanner"));
            wfParameters.dummyAI = Filled<DummySetupParameters>("ProcOpDummy");
            wfParameters.dummyCamo = Filled<CamoParameters>("ProcOpDummyCamo");
            wfParameters.dummyDecals = Filled<DecalParameters>("ProcOpDummyDecals");

            // overrideTimeLimits makes the stage use its own limit of 1 minute. extraInfoHints is
            // an empty array rather than null.
            var stage = new ProcOpStageParams
            {
                locID = "LS_ProcOpStage_1", mapDescriptor = map, pointArrayPrefab = ProcOpPointArray(),
                overrideTimeLimits = true, timeLimitMinutes = 1, extraInfoHints = new string[0],
                blueMobileForceSetup = new CombinedCmdrSetup(AISetup("ProcOpBlueMob", Asset<DefensiveMissionPlanner>("DefensivePlanner")), eSides.Blue, natoForce, income),
                enyMobileForceSetup = new CombinedCmdrSetup(AISetup("ProcOpRedMob", Asset<OffensiveMissionPlanner>("OffensivePlanner")), eSides.Red, warpacForce, income),
                blueTokenSpawnList = Spawns("ProcOpBlueToken", natoForce),
                redTokenSpawnList = Spawns("ProcOpRedToken", warpacForce),
                redMobForceSpawnList = Spawns("ProcOpRedMob", warpacForce),
                redMobForceSpawnLimits = Filled<SpawnLimits>("ProcOpRedMobLimits"),
                redTAList = Asset<TAList>("ProcOpRedTacAids"),
                BlueGarrisonBG = Filled<ProcOpGarrisonParameters>("ProcOpBlueGarrison"),
                redGarrisonBG = Filled<ProcOpGarrisonParameters>("ProcOpRedGarrison"),
                scripts = Filled<ProcOpStageScripts>("ProcOpStageScripts"),
            };
            // The garrison assets come from Filled in the initializer, so their spawn lists are
            // set afterwards: blue from the NATO force, red from the warpac force.
            stage.BlueGarrisonBG.spawnList = Spawns("ProcOpBlueGarrison", natoForce);
            stage.redGarrisonBG.spawnList = Spawns("ProcOpRedGarrison", warpacForce);
            // One phase record, with each of its five lists created empty. It pairs with the
            // single phase added to phaseList below.
            stage.scripts.phaseScripts.Add(new ProcOpStageScripts.PhaseRecord
            {
                atkRecords = new(), opLogRecords = new(), prefabRecords = new(), scriptChainRecords = new(), eventCardRecords = new(),
            });

            var phaseList = Filled<ProcOpPhaseList>("ProcOpPhaseList");
            // Day 1 at "06:00". atmos is a new list (through ToList) holding the map's
            // atmospheres, so it is not the map's own collection.
            phaseList.phaseDescs.Add(new ProcOpPhaseDescriptor { day = 1, timeString = "06:00", atmos = map.atmoses.ToList() });
            // The one time limit ends the operation once a single phase has passed, so the run
            // covers just the one phase described above.
            return new ProcOpRunParametersSaveState
            {
                operationNameLocID = "LS_OpName_1",
                wfParameters = wfParameters,
                economics = Filled<ProcOpEconomicsParameters>("ProcOpEconomics"),
                stages = new List<ProcOpStageParams> { stage },
                timeLimits = new List<OpTimeLimit> { new OpTimeLimit { phases = 1, elapsedAction = OpTimeLimit.eActionType.EndOperation } },
                phaseList = phaseList,
                eventCards = new List<EventCardParametersBase>(),
                playerCmdrSetup = new CombinedCmdrSetup(playerSetup, eSides.Blue, natoForce, income),
                startingPoints = new OpStartingPoints(),
            };
        }

        /// <summary>The stage's point array prefab: the operation's one OpPA, as a ProcOp array.</summary>
        static GameObject ProcOpPointArray()
        {
            var prefab = OpPointArray("ProcOpStagePointArray");
            // The search includes inactive objects. The prefab must contain at least one OpPA, and
            // that OpPA needs a parent transform for the next line.
            var pa = prefab.GetComponentInChildren<OpPA>(true);
            // The ProcOpPAArray sits on the OpPA's parent, and its PAs list holds only that OpPA.
            Set(pa.transform.parent.gameObject.AddComponent<ProcOpPAArray>(), "PAs", new List<OpPA> { pa });
            return prefab;
        }
    }
}
