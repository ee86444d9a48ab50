/*
 * Builds the commanders a procedural operation stage needs from its init nexus and returns them
 * bundled in ProcOpCommanders. The player is an empty Blue commander made from the run's player
 * setup, and the red and blue mobile forces come from the stage's force setups. Each side also
 * gets a spawn-driven service AI, fed by a stage spawn list at the run's difficulty, plus an empty
 * dummy commander using the parameters' camo and decals. Display names are then set by replacing
 * nameLocIDs with a single stage localisation ID.
 */
using UnityEngine;
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Units;
using meldefen.Regiments;

namespace meldefen.Regiments.GameModes
{
    public class ProcOpCmdrFactory
    {
        public ProcOpCmdrFactory() { }

        /// <summary>
        /// Builds the player first and fills every field of the result before returning it; being
        /// virtual, the whole set can be replaced by a subclass.
        /// </summary>
        public virtual ProcOpCommanders MakeCommanders(ProcOpInitNexus nexus)
        {
            ProcOpCommanders result = new ProcOpCommanders();

            result.player = MakePlayer(nexus);
            result.redMobForce = CommanderFactory.active.MakeCommander(nexus.gmSetup.stageDesc.enyMobileForceSetup, eCommanderSlots.Slot1).GetComponent<SkitterAI>();
            result.redMobForce.commander.nameLocIDs = new string[] { nexus.gmSetup.stageDesc.redMobLocID };
            result.blueMobForce = CommanderFactory.active.MakeCommander(nexus.gmSetup.stageDesc.blueMobileForceSetup, eCommanderSlots.Slot2).GetComponent<SkitterAI>();
            result.blueMobForce.commander.nameLocIDs = new string[] { nexus.gmSetup.stageDesc.blueMobLocID };

            SpawnList blueSL = nexus.gmSetup.stageDesc.blueTokenSpawnList;
            // The blue service AI spawns from the stage's token list and the red one from the red
            // garrison's list. That garrison also supplies the red service AI's name below.
            SpawnList redSL = nexus.gmSetup.stageDesc.redGarrisonBG.spawnList;
            result.blueServ = CommanderFactory.active.MakeSpawnAICommander(nexus.parameters.blueServAI, eSides.Blue, eCommanderSlots.ServiceAI, blueSL, nexus.gmSetup.difficulty.toAI());
            result.redServ = CommanderFactory.active.MakeSpawnAICommander(nexus.parameters.redServAI, eSides.Red, eCommanderSlots.ServiceAI, redSL, nexus.gmSetup.difficulty.toAI());
            result.blueDummy = CommanderFactory.active.MakeEmptyCommander(nexus.parameters.dummyAI, eSides.Blue, eCommanderSlots.Dummy, nexus.parameters.dummyCamo, nexus.parameters.dummyDecals);
            result.redDummy = CommanderFactory.active.MakeEmptyCommander(nexus.parameters.dummyAI, eSides.Red, eCommanderSlots.Dummy, nexus.parameters.dummyCamo, nexus.parameters.dummyDecals);

            result.blueServ.commander.nameLocIDs = new string[] { nexus.gmSetup.stageDesc.blueTokenLocID };
            result.redServ.commander.nameLocIDs = new string[] { nexus.gmSetup.stageDesc.redGarrisonBG.locID };

            return result;
        }

        private PlayerCommander MakePlayer(ProcOpInitNexus nexus)
        {
            CombinedCmdrSetup allegiancesSetup = nexus.gmSetup.runParams.playerCmdrSetup;
            var result = CommanderFactory.active.MakeEmptyCommander(allegiancesSetup.cmdrSetup, eSides.Blue, eCommanderSlots.Slot1, allegiancesSetup.forceSetup.camoParams, allegiancesSetup.forceSetup.decalParams);
            // The cast requires MakeEmptyCommander to have produced a PlayerCommander for this
            // setup, otherwise it throws InvalidCastException.
            return (PlayerCommander)result;
        }

        /// <summary>
        /// Plain holder for the factory's output. MakeCommanders fills every field, and nothing
        /// here validates them.
        /// </summary>
        public class ProcOpCommanders
        {
            public PlayerCommander player;

            public SkitterAI blueServ;
            public SkitterAI redServ;
            public SkitterAI blueMobForce;
            public SkitterAI redMobForce;

            public Commander redDummy;
            public Commander blueDummy;
        }
    }
}
