/*
 * Builds and registers commanders for a match. Every public maker starts with MakeCommanderBase.
 * It clones the infrastructure prefab, lets the setup object attach the commander component,
 * assigns service name, localisation IDs and side, and lists non-White commanders in
 * GameQueries.commanders. The maker then lets the setup add its own components and calls
 * Commander.Init with task force, income and camo data. All makers except the world one finish by
 * having the setup take a slot.
 */
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.Platoons;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Commanders {
    public class CommanderFactory : MonoBehaviour {
        /// <summary>
        /// Resolved through the static scene singleton accessor ia, so callers reach the factory in
        /// the current scene without holding a reference.
        /// </summary>
        public static CommanderFactory active {
            get { return ia.instance; }
        }

        [Space(5)]
        public Color aiWhiteColor = Color.white;
        public GameObject baseCmdrInfra;
        /// <summary>
        /// Its mainBody task force is the only one put in the shop of empty commanders and of the
        /// world commander.
        /// </summary>
        public ForceSetupParameters emptyForceSetup;
        public IncomeParameters noIncomeParameters;
        public DummySetupParameters worldCmdrSetup;

        public Commander MakeCommander(CombinedCmdrSetup combSetup) {
            // commander base
            var cmdr = MakeCommanderBase(combSetup.cmdrSetup, combSetup.side, combSetup.additionalID);

            // camo and decal shop init
            cmdr.RegLevel_TAs = combSetup.RegLevel_TAs;
            // Setup-specific components are added before Init, so Init runs with them already on
            // the object.
            combSetup.cmdrSetup.AddSpecificComponents(cmdr);

            // main init
            cmdr.Init(combSetup.forceSetup, combSetup.income, combSetup.incomeMods);
            // Slot assignment comes last, after Init; this overload passes no explicit slot.
            combSetup.cmdrSetup.TakeSlot(cmdr);

            return cmdr;
        }

        /// <summary>
        /// Same sequence as the overload above, but with an explicit slot and, for AI setups,
        /// difficulty modifiers.
        /// </summary>
        public Commander MakeCommander(CombinedCmdrSetup combSetup, eCommanderSlots slot) {
            // commander base
            var cmdr = MakeCommanderBase(combSetup.cmdrSetup, combSetup.side, combSetup.additionalID);

            // camo and decal shop init
            cmdr.RegLevel_TAs = combSetup.RegLevel_TAs;
            combSetup.cmdrSetup.AddSpecificComponents(cmdr);


            // main init
            cmdr.Init(combSetup.forceSetup, combSetup.income, combSetup.incomeMods);
            combSetup.cmdrSetup.TakeSlot(cmdr, slot);

            // ai difficulty mods
            if (combSetup.cmdrSetup is AISetupParameters && combSetup.aiDiffMods != null) {
                // Reached only when the setup is an AISetupParameters and modifiers were given;
                // otherwise no modifiers are assigned here.
                var sai = cmdr.GetComponent<SkitterAI>();
                sai.aiDiffMods = combSetup.aiDiffMods;
            }

            return cmdr;
        }

        /// <summary>
        /// Creates a commander with no task force pools, no income, an unrestricted coalition and
        /// the given camo and decals, then adds emptyForceSetup.mainBody to its shop so it still
        /// owns one task force.
        /// </summary>
        public Commander MakeEmptyCommander(CommanderSetupParametersBase cmdrSetup, eSides side, eCommanderSlots slot, CamoParameters camoParams, DecalParameters decalParams, string additionalID = "") {
            // commander base
            var cmdr = MakeCommanderBase(cmdrSetup, side, additionalID);
            cmdrSetup.AddSpecificComponents(cmdr);

            // main init
            cmdr.Init(new List<TaskForceParameters>(), new List<TaskForceParameters>(), noIncomeParameters, camoParams, decalParams, eCoalitions.Unrestricted);
            cmdr.tfShop.AddTF(emptyForceSetup.mainBody);

            cmdrSetup.TakeSlot(cmdr, slot);

            return cmdr;
        }

        /// <summary>
        /// Builds a commander around the reference task force of a spawn list and returns its
        /// SkitterAI rather than the commander. The setup must add a SkitterAI, since the
        /// GetComponent result is used directly.
        /// </summary>
        public SkitterAI MakeSpawnAICommander(CommanderSetupParametersBase cmdrSetup, eSides side, eCommanderSlots slot, SpawnList spawnList, eAIDifficulty aiDifficulty = eAIDifficulty.Medium, string additionalID = "") {
            // get tf and camo config, empty pool
            var tf = spawnList.refTF;

            Commander cmdr = MakeCommanderBase(cmdrSetup, side, additionalID);
            cmdrSetup.AddSpecificComponents(cmdr);

            // main init
            cmdr.Init(new List<TaskForceParameters>(), new List<TaskForceParameters>(), noIncomeParameters, tf.camoParams, tf.decalParams, eCoalitions.Unrestricted);
            cmdr.tfShop.AddTF(tf);
            cmdrSetup.TakeSlot(cmdr, slot);

            // get and return ai controller
            var ai = cmdr.GetComponent<SkitterAI>();

            // Difficulty modifiers are built from the enum value, which is Medium when the caller
            // gives none.
            ai.aiDiffMods = new AIDifficultyModifiers(aiDifficulty);

            return ai;
        }

        /// <summary>
        /// Creates the White-side world commander from worldCmdrSetup with empty pools and the
        /// empty force's task force. It takes no slot and, being White, is kept out of
        /// GameQueries.commanders; it is stored in GameQueries.worldCommander instead.
        /// </summary>
        public Commander MakeWorldCmdr() {
            // get tf and camo config, empty pool
            var tf = emptyForceSetup.mainBody;

            // commander base
            var cmdr = MakeCommanderBase(worldCmdrSetup, eSides.White, "");
            worldCmdrSetup.AddSpecificComponents(cmdr);

            // main init
            cmdr.Init(new List<TaskForceParameters>(), new List<TaskForceParameters>(), noIncomeParameters, tf.camoParams, tf.decalParams, eCoalitions.Unrestricted);
            cmdr.tfShop.AddTF(tf);

            GameQueries.worldCommander = cmdr;

            return cmdr;
        }

        Commander MakeCommanderBase(CommanderSetupParametersBase cmdrSetup, eSides side, string additionalID = "") {
            string servName = GetServiceName(cmdrSetup, side, additionalID);
            string[] locIDs = GetLocIDs(cmdrSetup, side, additionalID);

            return MakeCommanderBase(cmdrSetup, side, servName, locIDs);
        }

        Commander MakeCommanderBase(CommanderSetupParametersBase cmdrSetup, eSides side, string servName, string[] locIDs) {
            // Finds or creates the "* Commanders" holder so all commander objects share one
            // parent.
            var holder = LazyInit.FindOrInitObjectInGameplayFolder("* Commanders");
            var infra = Instantiate(baseCmdrInfra, holder.transform);
            // The GameObject takes the setup's serviceName while the commander gets servName
            // below, so the object name and the commander's serviceName can differ.
            infra.name = cmdrSetup.serviceName;

            var cmdr = cmdrSetup.AddCommander(infra);

            cmdr.serviceName = servName;
            cmdr.nameLocIDs = locIDs;
            cmdr.side = side;

            // Cache is called only after serviceName, nameLocIDs and side are assigned.
            cmdr.Cache();

            // White commanders, such as the world commander, are kept out of
            // GameQueries.commanders.
            if (side != eSides.White) {
                GameQueries.commanders.Add(cmdr);
            }


            return cmdr;
        }


        /// <summary>
        /// Returns localisation keys for a commander's name. Player setups get one key. Dummy and
        /// AI setups get a side key plus additionalID as a second entry, except on White, which
        /// gets only LS_SelectMap. Setups that are neither player nor dummy take the AI branch.
        /// </summary>
        protected virtual string[] GetLocIDs(CommanderSetupParametersBase cmdrSetup, eSides side, string additionalID = "") {

            if (cmdrSetup is PlayerSetupParameters) {
                return new string[] { "LS_Commander_Player" };
            } else if (cmdrSetup is DummySetupParameters) {
                if (side == eSides.White) {
                    return new string[] { "LS_SelectMap" };
                } else {
                    return new string[] { "LS_Commander_Dummy", additionalID };
                }
            } else {
                if (side == eSides.Red) {
                    return new string[] { "LS_Commander_RedAI", additionalID };
                } else if (side == eSides.Blue) {
                    return new string[] { "LS_Commander_BlueAI", additionalID };
                } else {
                    return new string[] { "LS_SelectMap" };
                }
            }
        }

        /// <summary>
        /// Same branching as GetLocIDs. Red and Blue names put a space before additionalID ("Red AI
        /// " + "2" gives "Red AI 2"). White names append it directly ("World" + "2" gives
        /// "World2").
        /// </summary>
        protected virtual string GetServiceName(CommanderSetupParametersBase cmdrSetup, eSides side, string additionalID = "") {

            if (cmdrSetup is PlayerSetupParameters) {
                return "Player";
            } else if (cmdrSetup is DummySetupParameters) {
                if (side == eSides.Red) {
                    return "Red Dummy " + additionalID;
                } else if (side == eSides.Blue) {
                    return "Blue Dummy " + additionalID;
                } else {
                    return "World" + additionalID;
                }
            } else {
                if (side == eSides.Red) {
                    return "Red AI " + additionalID;
                } else if (side == eSides.Blue) {
                    return "Blue AI " + additionalID;
                } else {
                    return "World" + additionalID;
                }
            }
        }


        static SceneSingletonAccessor<CommanderFactory> ia = new SceneSingletonAccessor<CommanderFactory>();
    }
}
