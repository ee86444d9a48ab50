/*
 * Builds the tutorial game mode on a new object under the game controller. The object carries a VP
 * bank seeded with 1000, the tutorial mode and a script processor. Commanders are made after the
 * world commander: the setup's own commanders plus the red and blue dummy AI setups from the
 * parameters.
 */
using meldefen.Regiments.AI;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GUI;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.GUI.WorldGUI;
using meldefen.Regiments.MissionScript;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
    public class TutorialGameModeFactory : GameModeFactoryBase {
        protected TutorialGameModeParameters parameters;
        protected TutorialGameModeSetup gmSetup;

        public TutorialGameModeFactory(TutorialGameModeParameters parameters, TutorialGameModeSetup gmSetup) {
            this.parameters = parameters;
            this.gmSetup = gmSetup;
        }

        public override GameModeBase MakeGameMode() {
            var go = new GameObject(parameters.name);
            go.transform.SetParent(GameController.active.transform);
            var vpBank = go.AddComponent<VPBank>();
            vpBank.Init(1000);
            var gameMode = go.AddComponent<TutorialGameMode>();
            gameMode.Init();

            CommanderFactory.active.MakeWorldCmdr();

            // Setups are processed before they are handed to the factory, so changes made in
            // processing are in place when the commanders are made.
            ProcessCommanderSetups(gmSetup.cmdrSetups);
            var factory = new GameModeCmdrFactory();
            factory.AddCommanderSetups(gmSetup.cmdrSetups);
            factory.AddCommanderSetup(parameters.redDummyAISetup);
            factory.AddCommanderSetup(parameters.blueDummyAISetup);
            factory.MakeCommanders();

            // The script processor is set up once the commanders exist, and auxiliary elements are
            // added last.
            go.AddComponent<ScriptProcessor>().Setup(parameters.scriptParams);
            InstantiateAuxElements(parameters);
            return gameMode;
        }

        /// <summary>
        /// Overwrites the setup's income with the tutorial parameters' income.
        /// </summary>
        protected override void ProcessCommanderSetup(CombinedCmdrSetup cmdrSetup) {
            cmdrSetup.income = parameters.income;
        }
    }
}
