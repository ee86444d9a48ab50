/*
 * Tracks the garrison forces of each side and decides when they are spawned or restored. PostSetup
 * creates a ProcOpGarrisonSpawner. Only on the first phase of a stage does it spawn the initial
 * red and blue garrisons and keep their records; token forces are spawned on every PostSetup call
 * where the stage enables them. LoadGarrisonSaves rebuilds records from saved garrisons, re-forms
 * their AI swarms and repairs damaged platoons from one shared budget. Setup must run before
 * either method, because it creates the record list and caches the nexus, the setup and the stage.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.Zones;
using meldefen.Regiments.Platoons;
using meldefen.Math3d;
using meldefen.Regiments.AI;
using meldefen.Regiments.SaveStates;
using meldefen.Regiments.MissionScript;
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Swarm;



namespace meldefen.Regiments.GameModes
{
    /// <summary>
    /// Adds nothing to its base type. The spawner compares instances by reference against the
    /// garrison settings of the stage and the zone.
    /// </summary>
    [CreateAssetMenu(menuName = "Gameplay/GameMode/ProcOpBG_Garrison")]
    public class ProcOpGarrisonParameters : WarfareBattlegroupBase
    {
    }

    /// <summary>
    /// Manage spawning and refitting of garrison forces in ProcOp
    /// </summary>
    public class ProcOpGarrisonManager : MonoBehaviour
    {
        /// <summary>
        /// Describes one spawned garrison: its side, its battlegroup, its platoons and the guid of
        /// its garrison zone, or "-1" when no zone record is given. The constructor does not set
        /// initBudget; callers assign it.
        /// </summary>
        public class GarrisonRecord
        {
            public eSides side;
            public ProcOpGarrisonParameters bgParams;
            public List<PlatoonCore> platoons;
            public string garrisonGuid;
            public int initBudget;
            public GarrisonRecord(eSides side, 
                ProcOpGarrisonParameters bgParams, ProcOpGMZoneManager.GarrisonZoneRecord nodeGarr, List<PlatoonCore> platoons)
            {
                this.side = side;
                this.bgParams = bgParams;
                this.platoons = platoons;
                this.garrisonGuid = nodeGarr == null ? "-1" : nodeGarr.garrZone.guid;
            }
        }


        static SceneSingletonAccessor<ProcOpGarrisonManager> ia =
            new SceneSingletonAccessor<ProcOpGarrisonManager>(false);
        public static ProcOpGarrisonManager active => ia.instance;

        ProcOpInitNexus nexus;
        ProcOpGameModeSetup gmSetup;
        ProcOpGMZoneManager zm;
        ProcOpStageParams stageDesc;
        public List<GarrisonRecord> garrisonRecords;

        public void Setup(ProcOpInitNexus nexus, ProcOpGameModeSetup gmSetup)
        {
            this.nexus = nexus;
            this.gmSetup = gmSetup;
            garrisonRecords = new List<GarrisonRecord>();
            stageDesc = gmSetup.stageDesc;
            zm = nexus.zoneManager;
        }

        public void PostSetup()
        {
            var spawner = new ProcOpGarrisonSpawner(nexus, gmSetup);
            if(gmSetup.phaseSave.phaseCountOnStage == 0)
            {
                // Only red's budget is scaled by the difficulty multiplier. Blue uses the stage
                // value unchanged.
                float initRedBudgetPerZone = nexus.gmSetup.stageDesc.RedGarrisonBudgetPerZone
                    * nexus.gmSetup.runParams.GetDifficultyMult(nexus.gmSetup.difficulty);
                var red = spawner.SpawnInitialStaticForces(nexus.wfCmdrs.redServ,
                    initRedBudgetPerZone, stageDesc.allowRedBorderGarrison);
                garrisonRecords.AddRange(red);

                float initBlueBudgetPerZone = nexus.gmSetup.stageDesc.BlueGarrisonBudgetPerZone;
                var blue = spawner.SpawnInitialStaticForces(nexus.wfCmdrs.blueServ,
                    initBlueBudgetPerZone, stageDesc.allowBlueBorderGarrison);
                garrisonRecords.AddRange(blue);
            }

            // Token forces sit outside the first-phase check, so they are spawned whenever
            // PostSetup runs and the stage flag is set.
            if (gmSetup.stageDesc.placeBlueTokenForce)
            {
                spawner.SpawnNodeTokenForces(nexus.wfCmdrs.blueServ, gmSetup.stageDesc.blueTokenSpawnList);
            }

            if (gmSetup.stageDesc.placeRedTokenForce)
            {
                spawner.SpawnNodeTokenForces(nexus.wfCmdrs.redServ, gmSetup.stageDesc.redTokenSpawnList);
            }
        }

        public void LoadGarrisonSaves(List<GarrisonSave> garSaves)
        {
            // One budget is shared by all saves in this call. Saves earlier in the list are
            // repaired first and can use it up.
            float restoreBudget = stageDesc.RedRestoreBudgetPerPhase;

            foreach (var garSave in garSaves)
            {
                var pltCores = garSave.platoonSaves
                    .Select(ps => ps.Load()).ToList();
                // Platoon saves that load as null are dropped before the swarm is formed and the
                // record is built.
                pltCores.RemoveAll(p => p.isNull());
                var zoneRecord = nexus.zoneManager.garrisonRecords
                    .Find(r => r.garrZone.guid == garSave.garrisonGuid);

                if (zoneRecord == null)
                {
                    // This skips only the current save; the remaining saves still load.
                    continue;
                }

                var bg = GUIDManager.GuidToSO<ProcOpGarrisonParameters>(garSave.bgParamsGuid);
                var record = new GarrisonRecord(garSave.side, bg, zoneRecord, pltCores);
                record.initBudget = garSave.initBudget;

                // The record holds this same platoon list, so the AI and the repairs act on the
                // record's platoons.
                ReInitAI(pltCores, garSave, zoneRecord);
                Refit(pltCores, garSave, zoneRecord, ref restoreBudget);

                garrisonRecords.Add(record);
            }
        }

        void ReInitAI(List<PlatoonCore> plts, GarrisonSave garSave, ProcOpGMZoneManager.GarrisonZoneRecord garZoneRecord)
        {
            // Uses red's commander AI for Red saves and blue's for any other side. All loaded
            // platoons form one combat swarm. Zones without a patrol path get a static defence
            // mission; the others patrol their path.
            var skitter = garSave.side == eSides.Red ? nexus.wfCmdrs.redServ : nexus.wfCmdrs.blueServ;
            var ais = plts.Select(p => p.GetComponent<RoachAI>()).ToList();
            var swm = skitter.swarmLister.FormSwarm(eSwarmType.Combat, ais);
            if (garZoneRecord.garrZone.patrolMPA == null)
            {
                var mission = new StaticDefMission(true);
                swm.SetMission(mission);
            }
            else
            {
                var mission = new PatrolMission(garZoneRecord.garrZone.patrolMPA);
                swm.SetMission(mission);
            }

        }

        void Refit(List<PlatoonCore> plts, GarrisonSave garSave, ProcOpGMZoneManager.GarrisonZoneRecord garZoneRecord, ref float restoreBudget)
        {
            // Each platoon below full health is restored to full, at a cost of its missing
            // fraction times its price: relativeHP 0.75 with price 200 costs 50. The budget is
            // checked before each repair, so a single repair can push it below zero. After that,
            // the remaining platoons in this save and in later saves stay damaged.
            var pltsInNeedofRepair = plts.Where(p => p.health.relativeHP < 1f).ToList();
            if (garZoneRecord != null && garZoneRecord.garrZone.AllowRefit(garSave.side))
            {
                foreach (var p in pltsInNeedofRepair)
                {
                    if (restoreBudget <= 0)
                    {
                        return;
                    }
                    var hpDmg = 1 - p.health.relativeHP;
                    var price = p.parameters.price;
                    p.health.RestoreHealth01(1, true);
                    restoreBudget -= hpDmg * price;
                }
            }


        }



    }
}
