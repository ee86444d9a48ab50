using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments {
    /// <summary>
    /// Contains global game status and queries from/about it
    /// </summary>
    public static class GameQueries {
        /// <summary>
        ///  List all commanders and AIs in the scene
        /// </summary>
        public static List<Commanders.Commander> commanders = new List<Commanders.Commander>();
        /// <summary>
        /// Read by enemyCommanders and LinkedPresentation without a null check, so it must be set
        /// before either runs; Clear never resets it.
        /// </summary>
        public static Commanders.PlayerCommander activePlayer;
        public static Commanders.Commander worldCommander;

        /// <summary>
        /// List all AIs in the scene
        /// </summary>
        public static List<AI.Skitter.SkitterAI> AIs = new List<AI.Skitter.SkitterAI>();

        /// <summary>
        /// List of all airUnits in scene
        /// </summary>
        public static List<Aircraft.AirUnitCore> airUnits = new List<Aircraft.AirUnitCore>();

        /// <summary>
        /// List all platoons in the scene
        /// </summary>
        public static List<Platoons.PlatoonCore> allPlatoons;
        /// <summary>
        /// Any side other than Blue lands in the red list, so only two sides are kept apart here.
        /// </summary>
        public static List<Platoons.PlatoonCore> bluePlatoons;
        public static List<Platoons.PlatoonCore> redPlatoons;

        public static bool isNight = false;

        /// <summary>
        /// Is player a red coalition commander
        /// </summary>
        public static bool IsPlayerRed
            => SettingsManager.active.gameSettings.UseCoalitionColors && GameController.active.gmSetup.GetPlayerCoalition() != eCoalitions.NATO;



        /// <summary>
        /// Is the game scene fully loaded
        /// </summary>
        public static bool isInScene => Application.isPlaying && SceneManagement.MapLoadingController.active.isInScene;

        /// <summary>
        /// Is the state of data and object in the scene fully setuped
        /// </summary>
        public static bool isSceneSetupDone => SceneManagement.MapLoadingController.active.isSetupComplete;

        /// <summary>
        /// Is current game mode an operation
        /// </summary>
        public static bool isOperation => isInScene && GameController.active.gameMode is GameModes.WarfareGameMode or GameModes.ProcOpGameMode;

        /// <summary>
        /// Is this an NBC operation
        /// </summary>
        public static bool isNBC => isInScene && (GameController.active.gmSetup.isNBC || GLOBALOVERRIDES.IS_NBC);

        /// <summary>
        /// Is player still in deployment
        /// </summary>
        public static bool isInDeployment => InputStateController.active.state is InputStateController.eInputState.Deployment;

        /// <summary>
        /// Helper getter that returns gameMode's advRules if in scene,
        /// or default advRules
        /// </summary>
        public static GameModes.AdvancedRulesData advRules {
            get {
                if (isInScene)
                    return GameController.active.gmSetup.advRulesData;
                else
                    return defaultAdvRules;
            }
        }

        static readonly GameModes.AdvancedRulesData defaultAdvRules = new GameModes.AdvancedRulesData();

        /// <summary>
        /// Replaces every list rather than emptying it, so a caller holding an old list reference
        /// keeps the previous contents.
        /// </summary>
        public static void Clear() {
            commanders = new List<Commanders.Commander>();
            worldCommander = null;
            AIs = new List<AI.Skitter.SkitterAI>();
            airUnits = new List<Aircraft.AirUnitCore>();

            // Platoon lists stay null until Clear runs, so Register before the first Clear throws.
            allPlatoons = new List<Platoons.PlatoonCore>(100);
            bluePlatoons = new List<Platoons.PlatoonCore>(100);
            redPlatoons = new List<Platoons.PlatoonCore>(100);

            isNight = false;
        }

        /// <summary>
        /// Get all commanders of specific side
        /// </summary>
        /// <param name="side"></param>
        /// <returns></returns>
        public static IEnumerable<Commanders.Commander> GetCommandersFor(eSides side) {
            // Lazy query; it reads the commanders list as it stands when enumerated, not when
            // called.
            return commanders.Where(cmdr => cmdr.side == side);
        }

        /// <summary>
        /// Get all platoons of specific side
        /// </summary>
        /// <param name="side"></param>
        /// <returns></returns>
        public static IEnumerable<Platoons.PlatoonCore> GetPlatoonsFor(eSides side) {
            // Built from commanders' subordinate platoons, so it can differ from the registered
            // bluePlatoons and redPlatoons lists.
            return GetCommandersFor(side)
                .SelectMany(cmdr => cmdr.subordinatePlatoons);
        }

        /// <summary>
        /// Excludes the commander itself, unlike GetEnemiesFor which never matches it anyway.
        /// </summary>
        public static IEnumerable<Commanders.Commander> GetAlliesFor(Commanders.Commander commander) {
            return commanders.Where(cmdr => cmdr != commander && cmdr.side == commander.side);
        }

        public static IEnumerable<Commanders.Commander> GetEnemiesFor(Commanders.Commander commander) {
            return commanders.Where(cmdr => cmdr.side != commander.side);
        }

        public static IEnumerable<Commanders.Commander> enemyCommanders
            => commanders
                .Where(cmdr => cmdr.side != activePlayer.side)
                ;

        public static List<Platoons.PlatoonCore> GetAllPlatoons() => allPlatoons;

        /// <summary>
        /// Shortcut to return list with friendly platoons
        /// </summary>
        public static List<Platoons.PlatoonCore> GetSameSidePlatoonsFor(Commanders.Commander commander) {
            // Returns the live list, not a copy; callers that change it change the registry.
            if (commander.side == eSides.Blue)
                return bluePlatoons;
            else
                return redPlatoons;
        }

        public static List<Platoons.PlatoonCore> GetEnemyPlatoonsFor(Commanders.Commander commander) {
            if (commander.side == eSides.Blue)
                return redPlatoons;
            else
                return bluePlatoons;
        }

        /// <summary>
        /// The side is read at registration; Unregister must see the same side or the platoon stays
        /// in the other list.
        /// </summary>
        public static void Register(Platoons.PlatoonCore platoon) {
            allPlatoons.ExclAdd(platoon);

            if (platoon.side == eSides.Blue)
                bluePlatoons.ExclAdd(platoon);
            else
                redPlatoons.ExclAdd(platoon);
        }

        public static void Unregister(Platoons.PlatoonCore platoon) {
            allPlatoons.ExplRemove(platoon);

            if (platoon.side == eSides.Blue)
                bluePlatoons.ExplRemove(platoon);
            else
                redPlatoons.ExplRemove(platoon);
        }
    }
}
