/*
 * Keeps track of garrison forces tied to zones. Setup caches the nexus, setup, stage descriptor
 * and zone manager and starts an empty record list, so it must run first. PostSetup spawns the
 * initial red and blue garrisons only on a stage's first phase, and token forces whenever the
 * stage asks for them. LoadGarrisonSaves rebuilds records from saves. It matches each save to a
 * zone by guid, gives the platoons a fresh swarm and mission, and heals damaged platoons from one
 * restore budget shared by all saves in the call.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Localization;
using UnityEngine;
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.SaveStates;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.AI;
using meldefen.Regiments.GUI.PlayerGUI;

namespace meldefen.Regiments.GameModes
{
    /// <summary>
    /// Asset type for garrison battlegroup parameters; it adds nothing to its base class.
    /// </summary>
    [CreateAssetMenu(menuName = "Gameplay/GameMode/WarfareBG_Garrison")]
    public class WarfareGarrisonParameters : WarfareBattlegroupBase
	{

    }

    public class WarfareGarrisonManager : MonoBehaviour
    {
        WarfareInitNexus nexus;
        WarfareGameModeSetup gmSetup;
        WarfareGMZoneManager zm;
        WarfareStageDescriptor stageDesc;

        public List<GarrisonRecord> garrisonRecords;
        #region Singleton pattern
        public static WarfareGarrisonManager active => ia.instance;
        static SceneSingletonAccessor<WarfareGarrisonManager> ia = new SceneSingletonAccessor<WarfareGarrisonManager>(false);
        #endregion

        public class GarrisonRecord
        {
            public eSides side;
            public WarfareGarrisonParameters bgParams;
            public List<PlatoonCore> platoons;
            public string garrisonGuid;

            /// <summary>
            /// Not set by the constructor; LoadGarrisonSaves copies it from the save.
            /// </summary>
            public int initBudget;


            public GarrisonRecord(eSides side, WarfareGarrisonParameters bgParams, OpGMZoneManagerBase.GarrisonZoneRecord nodeGarr, List<PlatoonCore> platoons)
            {
                this.side = side;
                this.bgParams = bgParams;
                this.platoons = platoons;
                // "-1" stands for a record with no zone.
                this.garrisonGuid = nodeGarr == null ? "-1" : nodeGarr.garrZone.guid;
            }
        }


        public void Setup(WarfareInitNexus nexus, WarfareGameModeSetup gmSetup)
        {
            this.nexus = nexus;
            this.gmSetup = gmSetup;
            this.garrisonRecords = new List<GarrisonRecord>();

            stageDesc = gmSetup.stageDesc;

            zm = nexus.zoneManager;
        }

        public void PostSetup()
        {
			// This local is the spawner, despite its name.
			var garMan = new WarfareGarrisonSpawner(nexus, gmSetup);

            // Initial garrisons spawn only when the phase count on the stage is 0; later phases
            // take their garrisons from saves.
            if (gmSetup.curPhaseCountOnStage == 0)
            {
				// Red's per-zone budget is scaled by the campaign difficulty multiplier (for
				// example, 100 × 1.5 = 150); blue's budget below is not scaled.
				var garBudgetRed = nexus.gmSetup.stageDesc.RedGarrisonBudgetPerZone * nexus.gmSetup.campDesc.GetDifficultyMult(nexus.gmSetup.difficulty);
				var redGarRecords = garMan.SpawnInitialStaticForces(nexus.wfCmdrs.redServ, garBudgetRed, stageDesc.allowRedBorderGarrison);
				garrisonRecords.AddRange(redGarRecords);

				var garBudgetBlue = nexus.gmSetup.stageDesc.BlueGarrisonBudgetPerZone;
				var blueGarRecords = garMan.SpawnInitialStaticForces(nexus.wfCmdrs.blueServ, garBudgetBlue, stageDesc.allowBlueBorderGarrison);
                garrisonRecords.AddRange(blueGarRecords);
            }

            if (gmSetup.stageDesc.placeBlueTokenForce)
            {
                garMan.SpawnNodeTokenForces(nexus.wfCmdrs.blueServ, gmSetup.stageDesc.blueTokenSpawnList);
            }

            if (gmSetup.stageDesc.placeRedTokenForce)
            {
                garMan.SpawnNodeTokenForces(nexus.wfCmdrs.redServ, gmSetup.stageDesc.redTokenSpawnList);
            }
        }

        public void LoadGarrisonSaves(List<GarrisonSave> garSaves)
        {
            // One budget covers every save in the list, red and blue alike, and shrinks as
            // platoons are healed.
            float restoreBudget = stageDesc.RedRestoreBudgetPerPhase;

            foreach (var garSave in garSaves)
            {
                var plts = garSave.platoonSaves.Select(ps => ps.Load()).ToList();
                // Platoons whose Load yields null are dropped before use.
                plts.RemoveAll(p => NullChecks.isNull(p));

                var nodeGarr = nexus.zoneManager.garrisonRecords.Find(r => r.garrZone.guid == garSave.garrisonGuid);

                // A save whose guid matches no current zone is skipped entirely: it gets no
                // record, AI or refit.
                if(nodeGarr == null){
                    continue;
                }

                var bgParams = GUIDManager.GuidToSO<WarfareGarrisonParameters>(garSave.bgParamsGuid);
                var record = new GarrisonRecord(garSave.side, bgParams, nodeGarr, plts);
                record.initBudget = garSave.initBudget;

                ReInitAI(plts, garSave, nodeGarr);

                Refit(plts, garSave, nodeGarr, ref restoreBudget);

                garrisonRecords.Add(record);
            }
        }

        void ReInitAI(List<PlatoonCore> plts, GarrisonSave garSave, OpGMZoneManagerBase.GarrisonZoneRecord garZoneRecord)
        {
            // A red save goes to redServ; any other side goes to blueServ.
            SkitterAI commander = garSave.side == eSides.Red ? nexus.wfCmdrs.redServ : nexus.wfCmdrs.blueServ;

            List<RoachAI> ais = plts.Select(p => p.GetComponent<RoachAI>()).ToList();
            var swarm = commander.swarmLister.FormSwarm(eSwarmType.Combat, ais);

            // A zone without a patrol path gets a static defence mission; otherwise the swarm
            // patrols that path.
            if (garZoneRecord.garrZone.patrolMPA == null)
            {
                var mission = new StaticDefMission(true);

                swarm.SetMission(mission);
            }
            else
            {
                var mission = new PatrolMission(garZoneRecord.garrZone.patrolMPA);

                swarm.SetMission(mission);
            }
        }

        void Refit(List<PlatoonCore> plts, GarrisonSave garSave, OpGMZoneManagerBase.GarrisonZoneRecord garZoneRecord, ref float restoreBudget)
        {
            var hurtUnits = plts.Where(p => p.health.relativeHP < 1).ToList();



            // Healing happens only where the zone allows refitting for the save's side.
            if (garZoneRecord != null && garZoneRecord.garrZone.AllowRefit(garSave.side))
            {
                foreach (var plt in hurtUnits)
                {
                    // The budget is checked before each heal, so the last heal can overdraw. With
                    // 50 left, a platoon at 0.5 HP with price 200 is fully healed at a cost of
                    // 100, leaving -50, and the loop stops at the next platoon.
                    if(restoreBudget <= 0)
                    {
                        break;
                    }

                    var hpDif = 1 - plt.health.relativeHP;
                    var price = plt.parameters.price;

                    // Health is always restored to full; the cost is the missing fraction times
                    // the platoon's price.
                    plt.health.RestoreHealth01(1, true);
                    restoreBudget -= hpDif * price;
                }
            }
        }
    }
}
