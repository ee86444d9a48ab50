/*
 * Creates every commander a Warfare stage needs from the descriptors held in the nexus.
 * MakeCommanders builds the player, red and blue mobile forces as SkitterAI, red and blue service
 * AIs fed from spawn lists at the difficulty converted for the AI, and an empty dummy for each
 * side, then sets their display-name localization IDs. All creation goes through
 * CommanderFactory.active, so that factory must exist before the call. WarfareCommanders only
 * carries the results.
 */
using meldefen.Localization;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GUI;
using meldefen.Regiments.Units;
using Sirenix.OdinInspector;
using UnityEngine;
namespace meldefen.Regiments.GameModes {
public class WarfareCmdrFactory {

    public WarfareCmdrFactory() {
    }

    /// <summary>
    /// Virtual, so a subclass can replace the whole set of commanders.
    /// </summary>
    public virtual WarfareCommanders MakeCommanders(WarfareInitNexus nexus) {
        var commanders = new WarfareCommanders();
        commanders.player = MakePlayer(nexus);

        // The red mobile force takes Slot1 and the blue one Slot2. The player also uses Slot1, on
        // the Blue side.
        commanders.redMobForce = CommanderFactory.active
            .MakeCommander(nexus.gmSetup.stageDesc.enyMobileForceSetup, eCommanderSlots.Slot1)
            .GetComponent<SkitterAI>();
        commanders.redMobForce.commander.nameLocIDs = nexus.gmSetup.stageDesc.redMobLocID.AsArray();

        commanders.blueMobForce = CommanderFactory.active
            .MakeCommander(nexus.gmSetup.stageDesc.blueMobileForceSetup, eCommanderSlots.Slot2)
            .GetComponent<SkitterAI>();
        commanders.blueMobForce.commander.nameLocIDs = nexus.gmSetup.stageDesc.blueMobLocID.AsArray();

        // The blue service AI spawns from the stage's token list. The red one spawns from the
        // garrison battlegroup's list, whose locID later becomes the red service AI's name.
        var blueServList = nexus.gmSetup.stageDesc.blueTokenSpawnList;
        var redServList = nexus.gmSetup.stageDesc.redGarrisonBG.spawnList;
        commanders.blueServ = CommanderFactory.active
            .MakeSpawnAICommander(nexus.parameters.blueServAI, eSides.Blue, 
                eCommanderSlots.ServiceAI, blueServList, nexus.gmSetup.difficulty.toAI(), "");
        commanders.redServ = CommanderFactory.active
            .MakeSpawnAICommander(nexus.parameters.redServAI, eSides.Red,
                eCommanderSlots.ServiceAI, redServList, nexus.gmSetup.difficulty.toAI(), "");

        // Both dummies share the same AI, camo and decals from nexus.parameters and differ only in
        // side.
        commanders.blueDummy = CommanderFactory.active
            .MakeEmptyCommander(nexus.parameters.dummyAI, eSides.Blue, 
                eCommanderSlots.Dummy, nexus.parameters.dummyCamo, nexus.parameters.dummyDecals, "");
        commanders.redDummy = CommanderFactory.active
            .MakeEmptyCommander(nexus.parameters.dummyAI, eSides.Red, 
                eCommanderSlots.Dummy, nexus.parameters.dummyCamo, nexus.parameters.dummyDecals, "");

        // The service AI names are assigned only after all commanders exist, overriding the empty
        // name passed at creation.
        commanders.blueServ.commander.nameLocIDs = nexus.gmSetup.stageDesc.blueTokenLocID.AsArray();
        commanders.redServ.commander.nameLocIDs = nexus.gmSetup.stageDesc.redGarrisonBG.locID.AsArray();

        return commanders;
    }

    private PlayerCommander MakePlayer(WarfareInitNexus nexus) {
        var cmdrSetup = nexus.gmSetup.campDesc.playerCmdrSetup; 
        // The direct cast throws InvalidCastException if the player setup yields a commander that
        // is not a PlayerCommander.
        return (PlayerCommander)CommanderFactory.active
            .MakeEmptyCommander(cmdrSetup.cmdrSetup, eSides.Blue, eCommanderSlots.Slot1, 
                cmdrSetup.forceSetup.camoParams, cmdrSetup.forceSetup.decalParams, "");
    }

    /// <summary>
    /// Result holder filled by MakeCommanders, with one field per created commander.
    /// </summary>
    public class WarfareCommanders {
        public PlayerCommander      player;

        public SkitterAI        blueServ;
        public SkitterAI        redServ;
        public SkitterAI        blueMobForce;
        public SkitterAI        redMobForce;
        public Commander        redDummy;
        public Commander        blueDummy;
    }
}
}
