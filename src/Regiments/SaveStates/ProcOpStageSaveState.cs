/*
 * Ties a stage save to its stored parameters and saves or loads the node zones of the active
 * procedural operation.
 */
using meldefen.Regiments.GameModes;

namespace meldefen.Regiments.SaveStates
{
    [System.Serializable]
    public class ProcOpStageSaveState : StageSaveBase
    {
        #region Data
        public ProcOpStageParamsSaveState paramsSave;
        #endregion

        #region Lifecycle
        public ProcOpStageSaveState(ProcOpStageParamsSaveState paramsSave, bool makeInitalZoneState)
        {
            this.paramsSave = paramsSave;
            // stageParms must be set before the point array is looked up, and both must be ready
            // before the base Init runs.
            this.stageParms = paramsSave.Load();

            OpPA opPointArray = stageParms.GetOpPointArray(paramsSave.pointArrayIndexToUse);

            Init(opPointArray, makeInitalZoneState);
        }
        #endregion

        #region Save & Load
        protected override void LoadZoneState()
        {
            var nodeZones = ProcOpGMZoneManager.active.allNodeZones;

            var gmSetup = ProcOpGameMode.active.gmSetup;

            // Zones are restored for the current phase ID taken from the game mode setup.
            zoneSave.Load(nodeZones, gmSetup.phaseID);
        }
        protected override void SaveZoneState()
        {
            var nodeZones = ProcOpGMZoneManager.active.allNodeZones;

            // A new ZonesSaveState is made each time, so records from an earlier save never mix
            // with the new one.
            this.zoneSave = new ZonesSaveState();
            zoneSave.Save(nodeZones);
        }
        #endregion Save & Load

        #region Data
        protected ProcOpStageParams stageParms;
        #endregion

    }
}
