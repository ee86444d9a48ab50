/*
 * Stores the state of one battle stage: zone ownership, obstacles, platoon sites, map damage and
 * wrecks. A subclass constructor calls Init, which builds the empty containers. Save reads the
 * live managers and marks the stage as no longer clean, and Load replays the records into the
 * scene. A clean stage restores only map damage and wrecks. Subclasses decide how zone state is
 * saved and loaded. The stored zone records also answer victory-point totals and whether an exit
 * to another stage is open.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using System.Linq;
using meldefen.Regiments.Zones;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.MissionScript;

namespace meldefen.Regiments.SaveStates
{
    [Serializable]
    public abstract class StageSaveBase : SaveStateBase
    {
        protected abstract void LoadZoneState();
        protected abstract void SaveZoneState();
        /// <summary>
        /// zoneSave stays null unless an initial zone state is requested here, and callers of Load,
        /// GetVPSum and IsExitAvailable on a non-clean stage rely on it being set.
        /// </summary>
        protected void Init (OpPA mpa, bool makeInitalZoneState)
        {
            isCleanStage = true;

            if (makeInitalZoneState)
            {
                zoneSave = new ZonesSaveState();
                zoneSave.MakeInitialState(mpa);
            }
            obstacleSaves = new List<ObstacleSaveState>();
            pltSiteSaves = new List<PltSiteSaveState>();
            mapDmgSave = new MapDamageSaveState();
            wreckSave = new WreckSaveState();
        }

        public ZonesSaveState zoneSave;
        public MapDamageSaveState mapDmgSave;
        public WreckSaveState wreckSave;
        public List<ObstacleSaveState> obstacleSaves;
        public List<PltSiteSaveState> pltSiteSaves;

        public bool isCleanStage = true;

        /// <summary>
        /// Obstacle and site records are added to the existing lists, which SameMapClear empties,
        /// while map damage and wrecks are replaced by fresh objects each time.
        /// </summary>
        public virtual void Save()
        {
            SaveZoneState();

            foreach (var obstacleArray in ObstaclesManager.active.obstacles)
            {
                // Null entries in the obstacle collection are skipped.
                if (obstacleArray == null) { continue; }
                var oSaveState = new ObstacleSaveState();
                oSaveState.Save(obstacleArray);
                obstacleSaves.Add(oSaveState);
            }
            foreach (var pltSiteRec in PltSiteManager.active.pltSiteRecords)
            {
                var pSaveState = new PltSiteSaveState();
                pSaveState.Save(pltSiteRec);
                pltSiteSaves.Add(pSaveState);
            }

            mapDmgSave = new MapDamageSaveState();
            mapDmgSave.Save();

            wreckSave = new WreckSaveState();
            wreckSave.Save();

            isCleanStage = false;
        }

        /// <summary>
        /// Zone, obstacle and site records are reset, but mapDmgSave and wreckSave are kept, so
        /// damage and wrecks carry over on the same map.
        /// </summary>
        public virtual void SameMapClear(OpPA mpa, bool makeInitalZoneState)
        {
            zoneSave = new ZonesSaveState();
            obstacleSaves = new List<ObstacleSaveState>();
            pltSiteSaves = new List<PltSiteSaveState>();
            if (makeInitalZoneState)
            {
                zoneSave = new ZonesSaveState();
                zoneSave.MakeInitialState(mpa);
            }
            isCleanStage = true;
        }

        public virtual void Load()
        {
            // we save map damage and wrecks by default, even on a clean stage.
            if (isCleanStage)
            {
                mapDmgSave.Load();
                wreckSave.Load();
                return;
            }
            else
            {
                // Zone state is restored first, then obstacles and platoon sites.
                LoadZoneState();

                foreach (var obstacleSave in obstacleSaves)
                {
                    obstacleSave.Load();
                }
                foreach (var pltSiteSave in pltSiteSaves)
                {
                    pltSiteSave.Load();
                }
                mapDmgSave.Load();
                wreckSave.Load();
            }
        }

        public int GetVPSum (PhaseSaveState phaseSave, WarfareStageDescriptor stageDesc)
        {
            // Only scripts from phases not yet played are counted: with 5 phase scripts and 2
            // phases played on the stage, the last 3 are used.
            List<ScriptChainParametersBase> allScripts = stageDesc.scripts.phaseScripts
                .Skip(phaseSave.phaseCountOnStage).Select(ps => ps.scriptChainRecords).ToFlatList().Select(r => r.scriptChain).ToList();
            return WarfareUtils.GetStageSaveVPSum(zoneSave, phaseSave, stageDesc.pointArrayPrefab, allScripts);
        }

        /// <summary>
        /// A clean stage never reports an open exit, because both checks require recorded zone
        /// state.
        /// </summary>
        public bool IsExitAvailable(int fromStage, int toStage, bool VPsAsExit)
        {
            // exit opened by Major victory
            if (!isCleanStage && VPsAsExit && toStage == fromStage + 1 &&
                zoneSave.nodeRecords.Where(r => r.hasVPData).All(r => r.allegiance == eSides.Blue))
            {
                return true;
            }

            // exit open from node
            if (!isCleanStage && zoneSave.nodeRecords.Exists(r => r.allegiance == eSides.Blue && r.isExit && r.exitToStage == toStage))
            {
                return true;
            }

            return false;
        }

    }
}
