/*
 * Holds the choices for one ProcOp phase (save slot, run parameters, stage and phase indices,
 * difficulty and event cards) and runs the phase-specific steps around scene loading. Each time
 * the stage and phase descriptors are read, they are looked up by index in the run parameters.
 * OnPostSceneLoading sets the atmosphere, shows the loading text and loads the save states into
 * procOpSave and phaseSave. OnPostSceneSetup then calls phaseSave.Load, so the two hooks must run
 * in that order.
 */
using meldefen.Regiments.Atmospehrics;
using meldefen.Regiments.Menu.GUI.SkirmishMenu;
using meldefen.Regiments.SaveStates;
using meldefen.Regiments.SceneManagement;
using System;
using System.Collections.Generic;
using UnityEngine;
using meldefen.Localization;

namespace meldefen.Regiments.GameModes
{
    [Serializable]
    public class ProcOpGameModeSetup : GameModeSetup
    {
        public eSaveSlot saveSlotToUse = eSaveSlot.Slot3;
        public bool overwritePhaseInCampSave = true;

        [Space(10)]
        public ProcOpRunParametersInstance runParams;

        [Range(0, 20)]
        public int phaseID;
        [Range(0, 6)]
        public int stageID;

        public eModeDifficulty difficulty = eModeDifficulty.Medium;

        public List<EventCardParametersBase> eventCards;

        [HideInInspector]
        public ProcOpSaveState procOpSave;
        [HideInInspector]
        public ProcOpPhaseSaveState phaseSave;

        public ProcOpStageParams stageDesc => runParams.stages[stageID];
        public ProcOpPhaseDescriptor phaseDesc => runParams.phaseList.phaseDescs[phaseID];

        public override bool hasDeploymentPhase => stageDesc.allowDeployment;
        public override bool autoEntrenchOnDeployment => stageDesc.autoEntrench;
        public override BuildListParameters playerBuildList => stageDesc.playerBuildList;

        public ProcOpStageSaveState stageSave => phaseSave.stageSave;

        /// <summary>
        /// Builds the setup from a save slot record. The stage index comes from the slot's adjusted
        /// phase save for phaseID, and the advanced rules are copied from the slot's save state and
        /// then validated.
        /// </summary>
        public ProcOpGameModeSetup(ProcOpSaveSlotRecord slotRecord, int phaseID)
        {
            saveSlotToUse = slotRecord.saveSlot;
            this.phaseID = phaseID;
            runParams = slotRecord.procOpSaveState.procOpRunData.Load();

            var ss = slotRecord.adjPhaseSaves[phaseID];
            stageID = ss.stageID;

            difficulty = slotRecord.procOpSaveState.difficulty;
            advRulesData = slotRecord.procOpSaveState.advRulesData;
            advRulesData.Validate();
        }

        public override eCoalitions GetPlayerCoalition()
        {
            return runParams.playerCmdrSetup.forceSetup.coalition;
        }

        public override void OnPostSceneLoading(MapDescriptor mapDesc, GameModeParametersBase gmParams)
        {
            base.OnPostSceneLoading(mapDesc, gmParams);
            var opParams = (ProcOpParameters)gmParams;
            var pd = phaseDesc;
            // The atmosphere is drawn at random from the phase descriptor each time the scene
            // loads.
            MapLoadingController.active.activeAtmo = pd.atmos.GetRandom();

            var line1 = LocalizationManager.GetString(new string[] { "LS_GMName_ProcOp" }) + " - " +
                LocalizationManager.GetString(new string[] { "LS_WFPhase" }) + $" {phaseID + 1}";
            var line2 = LocalizationManager.GetString(new string[] { stageDesc.locID });
            var line3 = pd.timeString + ", " + LocalizationManager.GetFormatString("LS_DayIndication_Short", pd.day);
            LoadProgressController.active.Show(line1, line2 + "\n" + line3);

            // procOpSave and phaseSave are assigned here. Any code that reads them, including the
            // game mode factory and phaseSave.Load below, needs this call to have happened first.
            ProcOpSaveManager.active.LoadWFState(saveSlotToUse, phaseID,
                out procOpSave, out phaseSave);
        }

        public override void OnPostSceneSetup(MapDescriptor mapDesc, GameModeParametersBase gmParams)
        {
            base.OnPostSceneSetup(mapDesc, gmParams);
            phaseSave.Load();
            ProcOpGMZoneManager.active.ForceUpdateConnectivity();
        }

    }
}
