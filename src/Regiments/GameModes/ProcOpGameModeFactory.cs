/*
 * Builds a ProcOp game mode by creating one GameObject under the game controller and attaching the
 * mode component and its managers to it, then starts play after scene setup. MakeGameMode wires
 * them in dependency order: the zone manager, then the init nexus that holds it, then the zones,
 * then the commanders stored on the nexus, and only then the managers that read nexus.wfCmdrs.
 * OnPostSceneSetup uses the event card executor, the garrison manager and the nexus kept from
 * MakeGameMode, so MakeGameMode must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using meldefen.Regiments.Commanders;

namespace meldefen.Regiments.GameModes
{
    public class ProcOpGameModeFactory : GameModeFactoryBase
    {
        protected ProcOpParameters parameters;
        protected ProcOpGameModeSetup gmSetup;
        
        public ProcOpGameModeFactory(ProcOpParameters parameters, ProcOpGameModeSetup gmSetup)
        {
            this.parameters = parameters;
            this.gmSetup = gmSetup;
        }

        /// <summary>
        /// These are set by MakeGameMode and read by OnPostSceneSetup, so they stay null until
        /// MakeGameMode has run.
        /// </summary>
        GameObject modeGO;
        ProcOpInitNexus nexus;
        ProcOpGarrisonManager garMan;
        EventCardExecutor eventCardExec;
        public override GameModeBase MakeGameMode()
        {
            var stage = gmSetup.stageDesc;
            var procOpSave = gmSetup.procOpSave;
            var phaseSave = gmSetup.phaseSave;

            modeGO = new GameObject(parameters.name);
            modeGO.transform.SetParent(GameController.active.transform);
            var mainFrt = modeGO.AddComponent<ProcOpGameMode>();
            mainFrt.Init(parameters, gmSetup);

            //init zonemanager
            var blueMapPrefab = WPUtils.Instantiate(gmSetup.stageDesc.pointArrayPrefab);
            var zm = modeGO.AddComponent<ProcOpGMZoneManager>();
            var pa = blueMapPrefab.GetComponentInChildren<ProcOpPAArray>(true)
                .GetPA(gmSetup.stageDesc.wfPointArrayIndexToUse);
            if (pa == null)
            {
                throw new Exception("No Point Array for ProcOp Game Mode found");
            }
            zm.Setup(parameters, gmSetup);

            //init init nexus
            nexus = modeGO.AddComponent<ProcOpInitNexus>();
            // The nexus is initialised with the zone manager already set up, because the zone
            // maker and the later managers receive the nexus.
            nexus.Init(parameters, gmSetup, zm);

            //init zones
            var blueMapFactory = new ProcOpGMZoneMaker(nexus, pa);
            blueMapFactory.CreateZones();
            blueMapFactory.AddSupplyHubs();

            //init commanders
            CommanderFactory.active.MakeWorldCmdr();
            var cmdrFactory = new ProcOpCmdrFactory();
            // Commanders must be on the nexus before the spawn managers below, which read
            // nexus.wfCmdrs.redMobForce.
            nexus.wfCmdrs = cmdrFactory.MakeCommanders(nexus);

            var vpBank = modeGO.AddComponent<VPBank>();
            vpBank.Init(10000);

            //init POH
            var pph = modeGO.AddComponent<ProcOpPostPhaseHandler>();
            pph.Init(parameters, nexus);
            mainFrt.postBattleHandler = pph;

            //enemy spawn manager
            var eSpw = modeGO.AddComponent<ProcOpEnemySpawnManager>();
            eSpw.Setup(nexus, nexus.wfCmdrs.redMobForce, stage.redMobForceSpawnList, stage.redMobForceSpawnLimits);

            modeGO.AddComponent<ProcOpEnemyTAsManager>().Setup(nexus, nexus.wfCmdrs.redMobForce);

            //obstacles manager
            modeGO.AddComponent<ProcOpObstacleManager>().Setup(nexus, pa);
            modeGO.AddComponent<ProcOpMissionTaskManager>().Init(nexus);

            modeGO.AddComponent<ProcOpSuddenDeathManager>().Init(nexus, mainFrt, eSpw);
            var announcer = modeGO.AddComponent<ProcOpAnnouncer>();
            announcer.Setup(eSpw, stage.notifyAboutAttacks, stage.notifyMessageAsCounterAttacks);

            eventCardExec = modeGO.AddComponent<EventCardExecutor>();
            var eventCards = new List<EventCardParametersBase>();
            eventCards.AddRange(gmSetup.eventCards);
            // Cards from the setup come first. The cards recorded for the current phase follow,
            // with phaseCountOnStage used as the index into phaseScripts.
            eventCards.AddRange(nexus.gmSetup.stageDesc.scripts.phaseScripts[nexus.gmSetup.phaseSave.phaseCountOnStage].eventCardRecords
                .Select(r => r.eventCard).ToList());
            eventCardExec.Setup(eventCards);

            modeGO.AddComponent<ProcOpScriptPrefabManager>().Setup(nexus);
            modeGO.AddComponent<ProcOpScriptChainsManager>().Setup(nexus);
            modeGO.AddComponent<ProcOpExtraGainsManager>().Setup(nexus);

            garMan = modeGO.AddComponent<ProcOpGarrisonManager>();
            garMan.Setup(nexus, gmSetup);

            modeGO.AddComponent<ProcOpHintsManager>();

            InstantiateAuxElements(parameters);

            return mainFrt;
        }

        /// <summary>
        /// Here things start happening
        /// </summary>
        public override void OnPostSceneSetup()
        {
            base.OnPostSceneSetup();
            eventCardExec.Play();

            // Garrison spawning runs here, after the event cards have started playing.
            garMan.PostSetup();

            //if is night, give both sides some TAs
            if (gmSetup.isNight)
            {
                // Counts tac aid articles across all player task forces. If there are fewer than
                // 7, the first task force of the player and the first task force of the red mobile
                // force each get parameters.illumRoundsTA. For example, three forces holding 2, 2
                // and 2 make 6, so both sides get one; 7 or more means neither side gets any.
                if (nexus.wfCmdrs.player.taskForces.Sum(tf => tf.tacAidArticleInstances.Count)<7)
                {
                    nexus.wfCmdrs.player.taskForces[0].AddTacAidArticle(parameters.illumRoundsTA);
                    nexus.wfCmdrs.redMobForce.commander.taskForces[0].AddTacAidArticle(parameters.illumRoundsTA);
                }
            }
            
        }
    }
}
