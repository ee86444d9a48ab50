/*
 * Holds one phase's snapshot of a procedural operation: stage, player, platoons, garrisons, kills,
 * op log, event cards and time limits. Init seeds only the player save for a new run. Save
 * replaces every part from the live game managers and marks the file as used. Load always restores
 * the stage, player and event cards, and restores garrisons, platoons and kills only after Save
 * has run. ClearStage and UndeployStack edit the stored player save directly, so their effects
 * show up on the next Load.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using meldefen.Regiments.Commanders;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Platoons.Modules;
using meldefen.Regiments.Shopping;
using meldefen.Regiments.Units;
using meldefen.Regiments.Zones;

namespace meldefen.Regiments.SaveStates
{
    [System.Serializable]
    public class ProcOpPhaseSaveState : SaveStateBase
    {
        /// <summary>
        /// isCleanFile stays true until the first Save, and Load uses it to skip restoring units,
        /// garrisons and kills that were never captured.
        /// </summary>
        public bool
        isCleanFile = true,
        isFinal = false,
        hasChanges = false;

        public int stageID = 0;
        public int phaseCountOnStage = 0;
        public ProcOpStageSaveState
        stageSave = null;
        public PlayerSaveState
        playerSave = null;
        public List<PlatoonSaveState>
        platoonSaves = null;
        public BattlegroupsSaveState
        bgSaves = null;
        public KillsSaveState
        killSaves = null;
        public OpLogSaveState
        opLogSave = null;
        public EventCardSaveState
        eventCardSaves = null;
        public List<TimeLimitSaveState>
        timeLimitSaves = null;

        /// <summary>
        /// Stage ID and phase count restart at zero, and the other part saves stay null until Save
        /// fills them.
        /// </summary>
        public void Init(ProcOpRunParametersInstance campDesc, ProcOpSaveState campSave)
        {
            this.playerSave = new PlayerSaveState();
            this.playerSave.Init(campDesc.playerCmdrSetup, campDesc.startingPoints, campSave.difficulty);
            this.stageID = 0;
            this.phaseCountOnStage = 0;
        }

        /// <summary>
        /// stageID is read first; the stage save is rebuilt from the running stage's parameters so
        /// its lists start empty before Save appends to them.
        /// </summary>
        public void Save(ProcOpSaveState campSave)
        {
            var gmSetup = ProcOpGameMode.active.gmSetup;
            var cmdrs = ProcOpInitNexus.active.wfCmdrs;
            stageID = gmSetup.stageID;
            playerSave = new PlayerSaveState();
            playerSave.Save(GameQueries.activePlayer);
            opLogSave = new OpLogSaveState();
            opLogSave.Save();
            var allRelevantPlts = new List<PlatoonCore>();
            allRelevantPlts.AddRange(cmdrs.blueMobForce.commander.subordinatePlatoons);
            allRelevantPlts.AddRange(cmdrs.redMobForce.commander.subordinatePlatoons);
            allRelevantPlts.AddRange(cmdrs.player.subordinatePlatoons.Where(p => p.taskForce != null));
            // Removes platoons that carry a PlatoonDontSaveModule anywhere below them, and slave
            // platoons; of the player's platoons, only those with a task force were added in the
            // first place.
            allRelevantPlts.RemoveAll(p => p.GetComponentInChildren<PlatoonDontSaveModule>() != null);
            allRelevantPlts.RemoveAll(p => p.isSlave);
            platoonSaves = allRelevantPlts.Select(p => new PlatoonSaveState(p)).ToList();
            bgSaves = new BattlegroupsSaveState();
            bgSaves.garrSaves.AddRange(ProcOpGarrisonManager.active.garrisonRecords.Select(r => new GarrisonSave(r)));
            killSaves = new KillsSaveState();
            killSaves.Save();
            eventCardSaves = new EventCardSaveState();
            eventCardSaves.Save();
            stageSave = new ProcOpStageSaveState(gmSetup.stageSave.paramsSave, false);
            stageSave.Save();
            timeLimitSaves = gmSetup.phaseSave.timeLimitSaves.ToList();
            // Counts the saves made on this stage; within this class only Init sets it back to
            // zero.
            phaseCountOnStage++;
            isCleanFile = false;
            hasChanges = false;
        }

        public void Load()
        {
            if (!isCleanFile)
            {
                // Wreck data is reconciled against the saved platoons before the stage loads, and
                // only when platoon saves exist.
                stageSave.wreckSave.Deconflict(this.platoonSaves);
            }
            stageSave.Load();
            playerSave.Load();
            eventCardSaves.Load();
            if (!isCleanFile)
            {
                ProcOpGarrisonManager.active.LoadGarrisonSaves(bgSaves.garrSaves);
                foreach (var pltSave in platoonSaves)
                {
                    pltSave.Load();
                }
                killSaves.Load();
            }
        }

        protected virtual void ClearStage()
        {
            // Adds each zone's VP pool and OP pool to the stored player totals; zones without that
            // data add nothing.
            foreach (ZoneSaveRecord zoneRecord in stageSave.zoneSave.nodeRecords)
            {
                if (zoneRecord.hasVPData)
                {
                    playerSave.VPs += zoneRecord.vpData.VPPool;
                }
                if (zoneRecord.hasOPData)
                {
                    playerSave.OPs += zoneRecord.opData.OPPool;
                }
            }
        }

        //////////////////////////////////////////////////////////////////////////
        public void UndeployStack(StackSaveState stackSave, PlatoonSaveState pltSave, bool ammoRestore)
        {
            // reset all deployed platoons if they haven't been pending solidification
            stackSave.UndeployStack(pltSave, ammoRestore);
            // Invested points are floored before the refund, e.g. 12.7 returns 12 DPs, while the
            // supply points left are added in full.
            playerSave.freeDPs += Mathf.FloorToInt(pltSave.pointsInvested);
            playerSave.SPs += pltSave.supPointsLeft;
        }

    }
}
