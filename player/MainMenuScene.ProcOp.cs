using System.Collections.Generic;
using System.Linq;
using meldefen.Localization;
using meldefen.Regiments;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.Menu.GUI;
using meldefen.Regiments.Menu.GUI.CampaignMenu;
using meldefen.Regiments.Menu.GUI.SkirmishMenu;
using meldefen.Regiments.SaveStates;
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
        public static readonly eCanvasMarkers[] ProcOpScreens =
        {
            eCanvasMarkers.ProcOpSlots, eCanvasMarkers.ProcOpSetup, eCanvasMarkers.ProcOpPhases,
            eCanvasMarkers.ProcOpPhaseManagement, eCanvasMarkers.ProcOpResults,
        };

        public Button procOpButton;
        public Transform procOpSlotsLayout;
        /// <summary>The ProcOp asset set, as a run's data holds it.</summary>
        public ProcOpRunParametersSaveState procOpRun;

        void MakeProcOpMenu()
        {
            foreach (var marker in ProcOpScreens) menuGroups[marker] = MakeFadeGroup(marker);
            procOpButton = Add<Button>("ProcOpButton", menuGroups[eCanvasMarkers.MainMenu].gameObject);
            procOpButton.gameObject.AddComponent<ScreenTransitionButton>().canvasMarker = eCanvasMarkers.ProcOpSlots;

            var slots = Add<ProcOpSaveSlotsMenu>("ProcOpSaveSlotsMenu", menuGroups[eCanvasMarkers.ProcOpSlots].gameObject);
            slots.layout = procOpSlotsLayout = Child(slots.gameObject, "Layout");
            slots.slotPrefab = RootPrefab<ProcOpSaveSlot>("ProcOpSaveSlot");

            Add<ProcOpRunSetupPanel>("ProcOpRunSetupPanel", menuGroups[eCanvasMarkers.ProcOpSetup].gameObject);

            var phases = Add<ProcOpMenuPhasesList>("ProcOpMenuPhasesList", menuGroups[eCanvasMarkers.ProcOpPhases].gameObject);
            phases.layout = Child(phases.gameObject, "Layout");
            phases.phasePrefab = RootPrefab<ProcOpPhaseSaveItem>("ProcOpPhaseSaveItem");
            phases.resultsHeader = Add<OpResultsHeader>("ResultsHeader", phases.gameObject);

            var results = Add<ProcOpResults>("ProcOpResults", menuGroups[eCanvasMarkers.ProcOpResults].gameObject);
            results.resHeader = Add<OpResultsHeader>("ResultsHeader", results.gameObject);
            results.extraInfoLayout = Child(results.gameObject, "ExtraInfo");
            Child(results.extraInfoLayout.gameObject, "Heading");

            procOpRun = ProcOpRun();
        }

        /// <summary>
        /// The ProcOp asset set in its plainest form: the mode's parameters, one stage on the
        /// skirmish map, a phase list of one phase in the map's atmosphere, economics, and the
        /// player's commander setup with the NATO force.
        /// </summary>
        ProcOpRunParametersSaveState ProcOpRun()
        {
            var force = root.GetComponentInChildren<SkirmishTFList>(true).natoForces[0];
            var phaseList = Asset<ProcOpPhaseList>("ProcOpPhaseList");
            phaseList.phaseDescs = new List<ProcOpPhaseDescriptor>
            {
                new ProcOpPhaseDescriptor { day = 1, timeString = "06:00", atmos = map.atmoses.ToList() },
            };
            return new ProcOpRunParametersSaveState
            {
                operationNameLocID = "LS_OpName_1",
                wfParameters = Asset<ProcOpParameters>("ProcOpParameters"),
                economics = Asset<ProcOpEconomicsParameters>("ProcOpEconomics"),
                stages = new List<ProcOpStageParams>
                {
                    new ProcOpStageParams { locID = "LS_ProcOpStage_1", mapDescriptor = map, pointArrayPrefab = map.pointArrayPrefab },
                },
                timeLimits = new List<OpTimeLimit>(),
                phaseList = phaseList,
                eventCards = new List<EventCardParametersBase>(),
                playerCmdrSetup = new CombinedCmdrSetup(Asset<PlayerSetupParameters>("PlayerCmdrSetup"),
                    eSides.Blue, force, Asset<IncomeParameters>("PlayerIncome")),
                startingPoints = new OpStartingPoints(),
            };
        }
    }
}
