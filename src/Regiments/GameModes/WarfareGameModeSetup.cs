/*
 * Serializable description of which campaign phase to play, with shortcut properties over the
 * campaign and save data. The constructor fills it from a save slot record and validates the
 * advanced rules. OnPostSceneLoading picks a random atmosphere, shows the loading text and loads
 * campSave and phaseSave from the save manager. OnPostSceneSetup then applies phaseSave and
 * refreshes zone connectivity. Properties that go through phaseSave (curPhaseCountOnStage and
 * stageSave) only work after that loading step.
 */
using System.Collections.Generic;
using meldefen.Regiments.SaveStates;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.Menu.GUI.SkirmishMenu;
using meldefen.Localization;
using meldefen.Regiments.Atmospehrics;

namespace meldefen.Regiments.GameModes
{
    [System.Serializable]
    public class WarfareGameModeSetup : GameModeSetup
    {
		#region modular serialized data
		[UnityEngine.Space(10)]

        public WarfareCampaignDescriptor campDesc;
        #endregion
        public eSaveSlot saveSlotToUse = eSaveSlot.Slot3;
        public bool overwritePhaseInCampSave = true;

        [UnityEngine.Range(0, 20)]
        public int phaseID;

        [UnityEngine.Range(0, 6)]
        public int stageID;

        public eModeDifficulty difficulty = eModeDifficulty.Medium;

		public List<EventCardParametersBase> eventCards;


        #region properties for easier data get
        public int curPhaseCountOnStage => phaseSave.phaseCountOnStage;
        /// <summary>
        /// stageDesc and phaseDesc index the campaign lists directly; the inspector ranges are not
        /// enforced here, so an out-of-range ID throws when the property is read.
        /// </summary>
        public WarfareStageDescriptor stageDesc => campDesc.stages[stageID];
        public WarfarePhaseDescriptor phaseDesc => campDesc.phaseList.phaseDescs[phaseID];
        public override bool hasDeploymentPhase => stageDesc.allowDeployment;
        public override bool autoEntrenchOnDeployment => stageDesc.autoEntrench;
        public override BuildListParameters playerBuildList => stageDesc.playerBuildList;

        [UnityEngine.HideInInspector]
        public WarfareSaveState campSave;
        [UnityEngine.HideInInspector]
        public PhaseSaveState phaseSave;
        public WarfareStageSaveState stageSave => phaseSave.stageSave;
        #endregion

        #region constructors
        public WarfareGameModeSetup(WarfareSaveSlotRecord slotRecord, int phaseID)
        {
            this.saveSlotToUse = slotRecord.saveSlot;
            this.phaseID = phaseID;
            // The stage comes from the slot's saved entry for this phase, not from a separate
            // argument.
            this.stageID = slotRecord.adjPhaseSaves[phaseID].stageID;

            campDesc = slotRecord.campDesc;

            this.difficulty = slotRecord.campSaveState.difficulty;
            advRulesData = slotRecord.campSaveState.advRulesData;
            // advRulesData is validated right after it is taken from the campaign save state.
            advRulesData.Validate();
        }
        #endregion

        #region non-static
        public override eCoalitions GetPlayerCoalition() => campDesc.playerCmdrSetup.forceSetup.coalition;
        #endregion

        public override void OnPostSceneLoading(MapDescriptor mapDesc, GameModeParametersBase gmParams)
        {
            base.OnPostSceneLoading(mapDesc, gmParams);
            var parameters = (WarfareParameters)gmParams;

            var phaseDesc = this.phaseDesc;

            var atmosParams = phaseDesc.atmos.GetRandom();

            MapLoadingController.active.activeAtmo = atmosParams;

            // For phaseID 2 the title reads as the operation name, a dash, the localized phase
            // word and 3.
            var opName = LocalizationManager.GetString(campDesc.operationNameLocID) +
                         " - " +
                         LocalizationManager.GetString("LS_WFPhase") +
                         $" {phaseID + 1}";

            var phaseName = LocalizationManager.GetString(stageDesc.locID);

            var phaseRealInfo = phaseDesc.timeString + ", " + LocalizationManager.GetFormatString("LS_DayIndication_Short", phaseDesc.day);

            LoadProgressController.active.Show(opName, phaseName + "\n" + phaseRealInfo);


            // Fills campSave and phaseSave, which OnPostSceneSetup needs when it calls
            // phaseSave.Load.
            WarfareSaveManager.active.LoadWFState(saveSlotToUse, phaseID, out campSave, out phaseSave);
        }

        public override void OnPostSceneSetup(MapDescriptor mapDesc, GameModeParametersBase gmParams)
        {
            base.OnPostSceneSetup(mapDesc, gmParams);
            phaseSave.Load();
            // Connectivity is recomputed after the phase save has been applied.
            WarfareGMZoneManager.active.ForceUpdateConnectivity();
        }
    }
}
