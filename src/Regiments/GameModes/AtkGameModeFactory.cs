/*
 * Assembles a full attack game mode on one new GameObject parented to the game controller, adding
 * victory point, game mode, zone, AI and auxiliary components in a fixed order. A shared
 * AtkInitNexus carries parameters, setup, zone manager and commanders to later modules, so it is
 * filled before the modules that read it are set up. The defending side gets two AI commanders,
 * one for counterattacks and one for static defences, each with a spawn list picked at random from
 * its force. OnPostSceneSetup runs afterwards and hands out illumination rounds on night maps.
 */
using System;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class AtkGameModeFactory : GameModeFactoryBase
    {
        protected AtkParameters parameters;
        protected AtkGameModeSetup gmSetup;

        private GameObject modeGO;
        private AtkInitNexus nexus;

        public AtkGameModeFactory(AtkParameters parameters, AtkGameModeSetup gmSetup)
        {
            this.parameters = parameters;
            this.gmSetup = gmSetup;
        }

        public override GameModeBase MakeGameMode()
        {
            modeGO = new GameObject(parameters.name);
            modeGO.transform.SetParent(GameController.active.transform);

            // VP
            modeGO.AddComponent<VPBank>().Init(gmSetup.vpLimit);
            var vpModule = modeGO.AddComponent<AtkVPModule>();
            vpModule.Init(gmSetup.attacker, parameters.vpAccumMult);
            modeGO.AddComponent<KillsVPModule>().Init(parameters.vpKillUnitPriceFraction);

            var gameMode = modeGO.AddComponent<AtkGameMode>();
            // The game mode gets the same VP module instance that the sudden death manager
            // receives further down.
            gameMode.Init(parameters, gmSetup, vpModule);

            var zoneManager = modeGO.AddComponent<AtkGMZoneManager>();
            // Instantiates the active scene's point array prefab and searches its children,
            // inactive ones included, for the attack point set; a scene without one throws below.
            var points = WPUtils.Instantiate(MapLoadingController.active.activeScene.pointArrayPrefab).GetComponentInChildren<AtkPAArray>(true);
            if (points == null) throw new Exception("No Point Array for AtkDef Game Mode found");
            var mpa = points.GetPA(); 
            // Zone setup must finish here, because the nexus, static defence placement and the
            // obstacle placer all read the zone manager's spawns and objectives.
            zoneManager.Setup(parameters, gmSetup, mpa);

            nexus = modeGO.AddComponent<AtkInitNexus>();
            nexus.Init(parameters, gmSetup, zoneManager);

            // The world commander is made before the commander setups are processed and turned
            // into the commanders stored on the nexus.
            CommanderFactory.active.MakeWorldCmdr();
            ProcessCommanderSetups(gmSetup.cmdrSetups);

            GameModeCmdrFactory cmdrFactory = new GameModeCmdrFactory();
            cmdrFactory.AddCommanderSetups(gmSetup.cmdrSetups);
            nexus.cmdrs = cmdrFactory.MakeCommanders();

            var factory = CommanderFactory.active;

            SpawnList spawnList = gmSetup.caForce.spawnLists.GetRandom();
            // Counterattack AI for the defender side, Red, in slot 1; its commander goes onto the
            // nexus before the counterattack and tactical air managers are set up.
            SkitterAI caAI = factory.MakeSpawnAICommander(parameters.caAISetup, eSides.Red, eCommanderSlots.Slot1, spawnList, 
                WPUtils.toAI(gmSetup.difficulty));

            nexus.enyCACmdr = caAI.commander;

            var counterAttackManager = modeGO.AddComponent<AtkCounterAttackManager>();
            counterAttackManager.Setup(nexus, caAI, spawnList);

            var tactAirManager = modeGO.AddComponent<AtkTAsManager>();
            tactAirManager.Setup(nexus, caAI);

            SpawnList defSpawnList = gmSetup.staticDefForce.spawnLists.GetRandom();
            // The static defence AI is also on Red but uses the service AI slot and draws from the
            // static defence force.
            SkitterAI defAI = factory.MakeSpawnAICommander(parameters.defenderAISetup, eSides.Red, eCommanderSlots.ServiceAI, 
                defSpawnList, WPUtils.toAI(gmSetup.difficulty));

            var defManager = modeGO.AddComponent<AtkStaticDefManager>();
            defManager.Setup(nexus, defAI, defSpawnList);

            var surpriseManager = modeGO.AddComponent<AtkSuddenDeathManager>();
            surpriseManager.Setup(nexus, vpModule);

            // The retreaters module exists only when enabled, and it feeds points into the
            // counterattack manager.
            if (parameters.removeRetreaters)
            {
                var rtManager = modeGO.AddComponent<AtkRemoveRetreatersModule>();
                rtManager.Setup(nexus, counterAttackManager);
            }

            var supplyPltManager = modeGO.AddComponent<AtkSupplyPlatoonManager>();
            supplyPltManager.Setup(nexus);

            var announcer = modeGO.AddComponent<AtkAnnouncer>();
            // The announcer takes the sudden death and counterattack managers, so both must exist
            // first.
            announcer.Setup(surpriseManager, counterAttackManager);

            var missionTaskManager = modeGO.AddComponent<AtkMissionTaskManager>();

            var obstaclesPlacer = modeGO.AddComponent<AtkObstaclesPlacer>();
            obstaclesPlacer.Init(nexus);
            // Obstacles are placed after zone setup, since placement reads the objectives and
            // attacker spawns.
            obstaclesPlacer.MakeObstacles(mpa);

            InstantiateAuxElements(parameters);

            return gameMode;
        }

        public override void OnPostSceneSetup()
        {
            base.OnPostSceneSetup();

            // At night the first task force of the player's commander and of the counterattack
            // commander each get the illumination rounds aid; Find takes the first player
            // commander in the list.
            if (gmSetup.isNight)
            {
                var playerCmdr = nexus.cmdrs.Find((c) => c is PlayerCommander);
                playerCmdr.taskForces[0].AddTacAidArticle(parameters.illumRoundsTA);
                nexus.enyCACmdr.taskForces[0].AddTacAidArticle(parameters.illumRoundsTA);
            }
        }
    }
}
