/*
 * Assembles a match on a new object parented to the game controller, in dependency order: the VP
 * bank and VP modules; the zone manager from a chosen point array; the init nexus that later
 * components read; the commanders; the static defender and attacker spawn AIs with their managers;
 * transport, VP banking, announcer, TA and supply managers; and finally the game mode, which the
 * zone VP module is then given. OnPostSceneSetup gives illumination rounds to both sides on night
 * maps and sets the player's EPs from startingEPs by difficulty.
 */
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class MobDefGameModeFactory : GameModeFactoryBase
    {
        protected MobDefParameters parameters;
        protected MobDefGameModeSetup gmSetup;
        GameObject modeGO;
        MobDefInitNexus nexus;

        public MobDefGameModeFactory(MobDefParameters parameters, MobDefGameModeSetup gmSetup)
        {
            this.parameters = parameters;
            this.gmSetup = gmSetup;
        }

        public override GameModeBase MakeGameMode()
        {
            modeGO = new GameObject(parameters.name);
            modeGO.transform.SetParent(GameController.active.transform);


            var vpBank = modeGO.AddComponent<VPBank>();
            vpBank.Init(gmSetup.vpLimit);
            var zonesModule = modeGO.AddComponent<MobDefVPModule>();
            var kInitHelper = modeGO.AddComponent<KillsVPModule>();
            kInitHelper.Init(parameters.vpKillUnitPriceFraction);

            var zoneManager = modeGO.AddComponent<MobDefGMZoneManager>();
            // A new copy of the active scene's point array prefab is instantiated; the lookup
            // includes inactive children.
            var pointArray = WPUtils.Instantiate(MapLoadingController.active.activeScene.pointArrayPrefab);
            MobDefPAArray mPAArray = pointArray.GetComponentInChildren<MobDefPAArray>(true);
            if (mPAArray == null)
                throw new System.Exception("No Point Array for MobDef Game Mode found");

            MobDefPA mPointArray = mPAArray.GetPA();
            zoneManager.Setup(parameters, gmSetup, mPointArray);

            // The nexus is created after the zone manager is set up, since Init receives it and
            // later managers reach zones through the nexus.
            nexus = modeGO.AddComponent<MobDefInitNexus>();
            nexus.Init(parameters, gmSetup, zoneManager);

            var factory = CommanderFactory.active;
            factory.MakeWorldCmdr();

            ProcessCommanderSetups(gmSetup.cmdrSetups);

            GameModeCmdrFactory gmFactory = new GameModeCmdrFactory();
            gmFactory.AddCommanderSetups(gmSetup.cmdrSetups);

            nexus.cmdrs = gmFactory.MakeCommanders();


            var spawnList = gmSetup.staticDefForce.spawnLists.GetRandom();
            SkitterAI sDefAI = factory.MakeSpawnAICommander(parameters.defenderAISetup, eSides.Blue, eCommanderSlots.ServiceAI, spawnList, gmSetup.difficulty.toAI());
            modeGO.AddComponent<MobDefStaticDefManager>().Setup(nexus, sDefAI, spawnList);
            
            // The zone monitor must exist before the attack spawn manager, which is handed it in
            // Setup.
            var zMon = modeGO.AddComponent<MobDefZoneMonitor>();
            zMon.Setup(nexus);

            var spawnListAtk = gmSetup.atkForce.spawnLists.GetRandom();
            SkitterAI sAtkAI = factory.MakeSpawnAICommander(parameters.attackerAISetup, eSides.Red, eCommanderSlots.Slot1, spawnListAtk, gmSetup.difficulty.toAI());
            nexus.enyAtkCmdr = sAtkAI.commander;
            modeGO.AddComponent<MobDefAtkSpawnManager>().Setup(nexus, sAtkAI, zMon, spawnListAtk);

            var mdTranspManager = modeGO.AddComponent<MobDefTransportManager>();
            mdTranspManager.Setup(nexus);

            // VP banking needs the transport manager, and the announcer needs VP banking to
            // subscribe to its transport-drained event, so this order is fixed.
            var mdVpBank = modeGO.AddComponent<MobDefVPBankingManager>();
            mdVpBank.Setup(nexus, zonesModule, mdTranspManager);

            var announcer = modeGO.AddComponent<MobDefAnnouncer>();
            announcer.Setup(nexus, mdVpBank);

            var atkTAs = modeGO.AddComponent<MobDefAtkTAsManager>();
            atkTAs.Setup(nexus, sAtkAI);

            modeGO.AddComponent<MobDefSupplyPlatoonManager>().Setup(nexus);

            modeGO.AddComponent<MobDefMissionTaskManager>();

            InstantiateAuxElements(parameters);

            // The game mode comes last; zonesModule.Init receives it only after gm.Init has set
            // the timer and zone count.
            var gm = modeGO.AddComponent<MobDefGameMode>();
            gm.Init(parameters, gmSetup, zMon);
            zonesModule.Init(gm);

            return gm;
        }

        public override void OnPostSceneSetup()
        {
            base.OnPostSceneSetup();

            // Find returns the first commander that is a PlayerCommander; the cast yields null for
            // anything else.
            PlayerCommander pCmdr = nexus.cmdrs.Find(c => c is PlayerCommander) as PlayerCommander;

            if(gmSetup.isNight)
            {
                pCmdr.taskForces[0].AddTacAidArticle(parameters.illumRoundsTA);
                nexus.enyAtkCmdr.taskForces[0].AddTacAidArticle(parameters.illumRoundsTA);
            }

            // The difficulty enum's integer value indexes startingEPs.
            pCmdr.engPoints.SetEPs(nexus.parameters.startingEPs[(int)nexus.gmSetup.difficulty]);
        }
    }
}
