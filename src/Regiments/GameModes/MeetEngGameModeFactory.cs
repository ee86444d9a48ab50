/*
 * Builds a meeting-engagement game mode on one new GameObject parented to the GameController. It
 * adds a VP bank and VP modules, the game mode, and a zone manager fed from a point array
 * instantiated from the active scene's prefab. It also adds an init nexus holding the commanders,
 * a sudden-death manager, an announcer, a mission task manager and, if requested, static AI
 * defenders for both sides. Order matters: the zone manager must be set up before the nexus,
 * sudden-death manager and announcer receive it. The nexus must hold its commanders before
 * OnPostSceneSetup reads them.
 */
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.SceneManagement;
using System;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class MeetEngGameModeFactory : GameModeFactoryBase
    {
        protected MeetEngParameters parameters;
        protected MeetEngGameModeSetup gmSetup;
        private GameObject modeGO;
        private MeetEngInitNexus nexus;

        public MeetEngGameModeFactory(MeetEngParameters parameters, MeetEngGameModeSetup gmSetup)
        {
            this.parameters = parameters;
            this.gmSetup = gmSetup;
        }

        public override GameModeBase MakeGameMode()
        {
            modeGO = new GameObject(parameters.name);
            modeGO.transform.SetParent(GameController.active.transform);

            var vpb = modeGO.AddComponent<VPBank>();
            vpb.Init(gmSetup.vpLimit);

            var vpm = modeGO.AddComponent<MeetEngVPModule>();
            vpm.Init(parameters.gracePeriod, parameters.vpPerObjective);

            var kvpm = modeGO.AddComponent<KillsVPModule>();
            kvpm.Init(parameters.unitPriceFraction, 0f);

            var gm = modeGO.AddComponent<MeetEngGameMode>();
            gm.Init(parameters, gmSetup, vpm);

            var zm = modeGO.AddComponent<MeetEngGMZoneManager>();
            // Instantiates the scene's point-array prefab and searches it for a MeetEngPAArray,
            // including inactive children. Without one the mode cannot be built and an exception
            // is thrown. GetPA then picks the point array this match uses.
            var pa = MapLoadingController.active.activeScene.pointArrayPrefab.Instantiate().GetComponentInChildren<MeetEngPAArray>(true);
            if (pa == null)
            {
                throw new Exception("No Point Array for Meeting Engagement Game Mode found");
            }
            var mpa = pa.GetPA();
            zm.Setup(parameters, gmSetup, mpa);

            nexus = modeGO.AddComponent<MeetEngInitNexus>();
            nexus.Init(parameters, gmSetup, zm);

            // Cmdrs
            ProcessCommanderSetups(gmSetup.cmdrSetups);
            var cmdrFactory = new GameModeCmdrFactory();
            cmdrFactory.AddCommanderSetups(gmSetup.cmdrSetups);
            nexus.cmdrs = cmdrFactory.MakeCommanders();

            var sdm = modeGO.AddComponent<MeetEngSuddenDeathManager>();
            sdm.Init(parameters, zm, vpm);

            var ann = modeGO.AddComponent<MeetEngAnnouncer>();
            ann.Setup(sdm, zm);

            var tm = modeGO.AddComponent<MeetEngMissionTaskManager>();

            // Creates one spawn AI commander per side in the ServiceAI slot, hidden from results,
            // each with a spawn list chosen by its side's coalition. The static defence manager
            // spawns their units during its Setup.
            if (gmSetup.includeStaticDef)
            {
                var cmdrFactory2 = CommanderFactory.active;

                var blueSL = GetSpawnList(parameters, gmSetup, eSides.Blue);
                var redSL = GetSpawnList(parameters, gmSetup, eSides.Red);

                var blueDef = cmdrFactory2.MakeSpawnAICommander(parameters.defenderAISetup, eSides.Blue, eCommanderSlots.ServiceAI, blueSL);
                var redDef = cmdrFactory2.MakeSpawnAICommander(parameters.defenderAISetup, eSides.Red, eCommanderSlots.ServiceAI, redSL);
                blueDef.commander.hideInResults = true;
                redDef.commander.hideInResults = true;

                var staticDefMan = modeGO.AddComponent<MeetEngStaticDefManager>();
                staticDefMan.Setup(nexus, mpa, blueDef, redDef, blueSL, redSL);
            }

            InstantiateAuxElements(parameters);

            return gm;
        }

        /// <summary>
        /// Uses the first commander setup found for the side. NATO draws from natoStaticSpawnLists,
        /// WARPAC from wpStaticSpawnLists, and Unrestricted from either with even odds. Any other
        /// coalition throws.
        /// </summary>
        private SpawnList GetSpawnList(MeetEngParameters parameters, MeetEngGameModeSetup gmSetup, eSides side)
        {
            var cmdrSetup = gmSetup.cmdrSetups.Find(s => s.side == side);

            switch (cmdrSetup.forceSetup.coalition)
            {
                case eCoalitions.NATO:
                    return parameters.natoStaticSpawnLists.GetRandom();

                case eCoalitions.WARPAC:
                    return parameters.wpStaticSpawnLists.GetRandom();

                case eCoalitions.Unrestricted:
                    if (UnityEngine.Random.value > 0.5f)
                    {
                        return parameters.natoStaticSpawnLists.GetRandom();
                    }
                    else
                    {
                        return parameters.wpStaticSpawnLists.GetRandom();
                    }
            }
            throw new Exception();
        }

        /// <summary>
        /// At night, each commander's first task force receives parameters.illumRoundsTA. This
        /// relies on nexus.cmdrs having been filled in MakeGameMode.
        /// </summary>
        public override void OnPostSceneSetup()
        {
            base.OnPostSceneSetup();

            if (gmSetup.isNight)
            {
                nexus.cmdrs.ForEach(c =>
                {
                    c.taskForces[0].AddTacAidArticle(parameters.illumRoundsTA);
                });
            }
        }
    }
}
