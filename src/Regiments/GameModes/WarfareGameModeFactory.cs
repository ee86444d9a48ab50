/*
 * Assembles a warfare game mode. MakeGameMode creates a GameObject under the GameController and
 * adds the mode plus a series of manager components that all share one WarfareInitNexus. The nexus
 * carries parameters, setup, zone manager and commanders. The order of steps matters: the zone
 * manager is set up before the nexus takes it, zones are built before commanders, and commanders
 * exist before the components that read nexus.wfCmdrs. OnPostSceneSetup relies on fields filled by
 * MakeGameMode, so it must be called afterwards. It starts the event cards, spawns garrisons and,
 * at night, may hand out illumination rounds.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.Commanders;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class WarfareGameModeFactory : GameModeFactoryBase
    {
        protected WarfareParameters parameters;
        protected WarfareGameModeSetup gmSetup;


        GameObject modeGO;

        WarfareInitNexus nexus;

        WarfareGarrisonManager garMan;

        EventCardExecutor eventCardExec;

        #region constructors
        public WarfareGameModeFactory(WarfareParameters parameters, WarfareGameModeSetup gmSetup)
        {
            this.parameters = parameters;
            this.gmSetup = gmSetup;
        }
        #endregion
        public override GameModeBase MakeGameMode()
        {
            var campSave = gmSetup.campSave;
            var phaseSave = gmSetup.phaseSave;

            modeGO = new GameObject(parameters.name);
            modeGO.transform.SetParent(GameController.active.transform);

            var mode = modeGO.AddComponent<WarfareGameMode>();
            mode.Init(parameters, gmSetup);



            //setting POI
            var paArrayGo = WPUtils.Instantiate(gmSetup.stageDesc.pointArrayPrefab);

            var zoneMan = modeGO.AddComponent<WarfareGMZoneManager>();
            // Picks one point array from the instantiated prefab by the stage's index; a missing
            // one aborts construction with an exception.
            var pArr = paArrayGo.GetComponentInChildren<WarfarePAArray>(true).GetPA(gmSetup.stageDesc.wfPointArrayIndexToUse);
            if (pArr == null)
            {
                throw new System.Exception("No Point Array for Warfare Game Mode found");
            }

            // The zone manager is set up before nexus.Init because the nexus receives it.
            zoneMan.Setup(parameters, gmSetup);

            nexus = modeGO.AddComponent<WarfareInitNexus>();
            nexus.Init(parameters, gmSetup, zoneMan);

            // Zones and supply hubs are created from the chosen point array and need the
            // initialised nexus.
            var zMaker = new WarfareGMZoneMaker(nexus, pArr);
            zMaker.CreateZones();
            zMaker.AddSupplyHubs();

            var wCmdr = CommanderFactory.active.MakeWorldCmdr();

            var cmdrFact = new WarfareCmdrFactory();
            // Commanders are stored on the nexus; the spawn, tactical-aid and garrison components
            // below read redMobForce and the services from it.
            nexus.wfCmdrs = cmdrFact.MakeCommanders(nexus);

            // The VP bank starts with 10000.
            modeGO.AddComponent<VPBank>().Init(10000);

            var postPhaseHandler = modeGO.AddComponent<WarfarePostPhaseHandler>();
            postPhaseHandler.Init(parameters, nexus);

            // Links the handler so the mode's session-end and unloading callbacks reach it.
            mode.postBattleHandler = postPhaseHandler;


            var redEnemyMan = modeGO.AddComponent<WarfareEnemySpawnManager>();
            redEnemyMan.Setup(nexus, nexus.wfCmdrs.redMobForce, gmSetup.stageDesc.redMobForceSpawnList, gmSetup.stageDesc.redMobForceSpawnLimits);

            var redTacAidMan = modeGO.AddComponent<WarfareEnemyTAsManager>();
            redTacAidMan.Setup(nexus, nexus.wfCmdrs.redMobForce);

            modeGO.AddComponent<WarfareObstacleManager>().Setup(nexus, pArr);
            modeGO.AddComponent<WarfareMissionTaskManager>().Init(nexus);
            modeGO.AddComponent<WarfareSuddenDeathManager>().Init(nexus, mode, redEnemyMan);

            modeGO.AddComponent<WarfareAnnouncer>().Setup(redEnemyMan, gmSetup.stageDesc.notifyAboutAttacks, gmSetup.stageDesc.notifyMessageAsCounterAttacks);


            eventCardExec = modeGO.AddComponent<EventCardExecutor>();
			{
				// The executor gets the setup's own cards first, then the cards of the current
				// phase script, chosen by curPhaseCountOnStage; that count must be a valid index
				// into phaseScripts.
				List<EventCardParametersBase> evCards = new List<EventCardParametersBase>();
				evCards.AddRange(gmSetup.eventCards);
				evCards.AddRange(nexus.gmSetup.stageDesc.scripts.phaseScripts[
					nexus.gmSetup.curPhaseCountOnStage].eventCardRecords.Select(r => r.eventCard).ToList());

				eventCardExec.Setup(evCards);
			}
            

            modeGO.AddComponent<WarfareScriptPrefabManager>().Setup(nexus);
            modeGO.AddComponent<WarfareScriptChainsManager>().Setup(nexus);

            modeGO.AddComponent<WarfareExtraGainsManager>().Setup(nexus);
            garMan = modeGO.AddComponent<WarfareGarrisonManager>();
            garMan.Setup(nexus, gmSetup);

            modeGO.AddComponent<WarfareHintsManager>();

            InstantiateAuxElements(parameters);
            return mode;
        }

        public override void OnPostSceneSetup()
        {
            base.OnPostSceneSetup();
            // eventCardExec and garMan are only assigned in MakeGameMode.
            eventCardExec.Play();
            garMan.PostSetup();

            if (gmSetup.isNight)
			{
				// If the player's task forces hold fewer than 7 tactical-aid articles in total
				// (say 6), both the player and the red mobile force each get one illumination
				// round on their first task force.
				if (nexus.wfCmdrs.player.taskForces.Sum(tf => tf.tacAidArticleInstances.Count) < 7)
				{
					nexus.wfCmdrs.player.taskForces[0].AddTacAidArticle(parameters.illumRoundsTA);
					nexus.wfCmdrs.redMobForce.commander.taskForces[0].AddTacAidArticle(parameters.illumRoundsTA);
				}
			}
			
        }
    }
}
