/*
 * Assembles a full static-defense game mode on a new GameObject parented under the game
 * controller. It instantiates the scene's point array prefab, sets up the zone manager from one of
 * its point arrays, and then builds commanders, the VP bank and zone monitor, the defender and
 * attacker spawn AI, and the helper managers, all wired through one StatDefInitNexus. MakeGameMode
 * must run before OnPostSceneSetup, which reads the commanders stored on the nexus to give
 * illumination tac aid on night setups and to set the player's starting EPs by difficulty.
 */
using System;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.SceneManagement;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class StatDefGameModeFactory : GameModeFactoryBase
    {
        protected StatDefParameters parameters;
        protected StatDefGameModeSetup gmSetup;
        /// <summary>
        /// Host for every mode component added in MakeGameMode.
        /// </summary>
        private GameObject modeGO;
        private StatDefInitNexus nexus;

        public StatDefGameModeFactory(StatDefParameters parameters, StatDefGameModeSetup gmSetup)
        {
            this.parameters = parameters;
            this.gmSetup = gmSetup;
        }

        public override GameModeBase MakeGameMode()
        {
            modeGO = new GameObject(parameters.name);
            modeGO.transform.SetParent(GameController.active.transform);
            //Zone Management
            var zoneManager = modeGO.AddComponent<StatDefGMZoneManager>();
            //Get the point array
            var mpaArray = MapLoadingController.active.activeScene.pointArrayPrefab
                .Instantiate()
                .GetComponentInChildren<StatDefPAArray>(true);
            // The true argument lets GetComponentInChildren find inactive children too; a prefab
            // without a StatDefPAArray ends setup here.
            if (mpaArray == null) throw new Exception("No Point Array for StatDef Game Mode found");
            // Picks either the first point array or a random one, depending on the array's
            // alwaysUseFirst flag.
            var mpa = mpaArray.GetPA();

            // Zones must exist before the nexus and the managers below, which reach them through
            // the zone manager.
            zoneManager.Setup(parameters, gmSetup, mpa);

            //---------------
            nexus = modeGO.AddComponent<StatDefInitNexus>();
            nexus.Init(parameters, gmSetup, zoneManager);
            //----Commanders
            //Make world commander
            CommanderFactory.active.MakeWorldCmdr();

            ProcessCommanderSetups(gmSetup.cmdrSetups);
            
            var cmdrFactory = new GameModeCmdrFactory();
            cmdrFactory.AddCommanderSetups(gmSetup.cmdrSetups);
            // Stored on the nexus so OnPostSceneSetup can find the player commander later.
            nexus.cmdrs = cmdrFactory.MakeCommanders();

            var cmdrFac = CommanderFactory.active;
            //-----------------
            //VP and Monitor
            var zoneMonitor = modeGO.AddComponent<StatDefZoneMonitor>();
            zoneMonitor.Setup(nexus);
            var vpBank = modeGO.AddComponent<VPBank>();
            // The bank is sized as objective count times the monitor's VP per zone, so the monitor
            // must be set up first.
            vpBank.Init(zoneManager.objZones.Count * zoneMonitor.GetVPPerZone());
            var vpModule = modeGO.AddComponent<StatDefVPModule>();
            vpModule.Init(gmSetup.defender);

            //Static Defense
            var defSpawnList = gmSetup.staticDefForce.spawnLists.GetRandom();
            // The defender AI runs as Blue in the service AI slot and the attacker AI as Red in
            // Slot1, matching the setup's fixed defender and attacker sides.
            var swarmDef = cmdrFac.MakeSpawnAICommander(parameters.defenderAISetup, eSides.Blue, eCommanderSlots.ServiceAI,
                defSpawnList, gmSetup.difficulty.toAI());
            var defManager = modeGO.AddComponent<StatDefStaticDefManager>();
            defManager.Setup(nexus, swarmDef, defSpawnList);
            //Atk spawns
            var atkSpawnList = gmSetup.atkForce.spawnLists.GetRandom();
            var swarmEnemy = cmdrFac.MakeSpawnAICommander(parameters.attackerAISetup, eSides.Red, eCommanderSlots.Slot1,
                atkSpawnList, gmSetup.difficulty.toAI());
            // Kept so OnPostSceneSetup can give the attack commander tac aid.
            nexus.enyAtkCmdr = swarmEnemy.commander;
            var atkManager = modeGO.AddComponent<StatDefAtkSpawnManager>();
            atkManager.Setup(nexus, swarmEnemy, atkSpawnList);
            //Timed announcements
            var announcer = modeGO.AddComponent<StatDefAnnouncer>();
            announcer.Setup(nexus);
            //Tac Aid
            var aTAManager = modeGO.AddComponent<StatDefAtkTAsManager>();
            aTAManager.Setup(nexus, swarmEnemy);
            //Supply Pltoon spawner
            var supplyPltManager = modeGO.AddComponent<StatDefSupplyPlatoonManager>();
            supplyPltManager.Setup(nexus);
            //Mission status updater
            var missionTaskManager = modeGO.AddComponent<StatDefMissionTaskManager>();
            missionTaskManager.Init(nexus);
            
            InstantiateAuxElements(parameters);
            //Create the Gamemode component
            var gameMode = modeGO.AddComponent<StatDefGameMode>();
            gameMode.Init(parameters, gmSetup);

            return gameMode;
        }

        public override void OnPostSceneSetup()
        {
            base.OnPostSceneSetup();

            var plyCmdr = nexus.cmdrs.Find(c => c is PlayerCommander) as PlayerCommander;

            if (gmSetup.isNight)
            {
                // At night both the player's and the enemy attack commander's first task force
                // receive the same illumination rounds article.
                plyCmdr.taskForces[0].AddTacAidArticle(parameters.illumRoundsTA);
                nexus.enyAtkCmdr.taskForces[0].AddTacAidArticle(parameters.illumRoundsTA);
            }

            // startingEPs is indexed by the difficulty's integer value; with the default array,
            // index 2 gives 80.
            plyCmdr.engPoints.SetEPs(nexus.parameters.startingEPs[(int) nexus.gmSetup.difficulty]);
        }
    }
}
