/*
 * Asset holding the tutorial's dummy AI setups, income and script chain, which creates the
 * tutorial mode through its factory.
 */
using meldefen.Regiments.Commanders;
using UnityEngine;
using meldefen.Regiments.MissionScript;

namespace meldefen.Regiments.GameModes {
    [CreateAssetMenu(menuName = "Gameplay/GameMode/Tutorial")]
    public class TutorialGameModeParameters : GameModeParametersBase {
        public CombinedCmdrSetup redDummyAISetup;
        public CombinedCmdrSetup blueDummyAISetup;
        public IncomeParameters income;
        public ScriptChainParametersBase scriptParams;

        public override GameModeBase MakeGameMode(GameModeSetup gmSetup, out GameModeFactoryBase factory) {
            // The cast throws if gmSetup is not a TutorialGameModeSetup; the factory is also
            // handed back to the caller.
            factory = new TutorialGameModeFactory(this, (TutorialGameModeSetup)gmSetup);
            return factory.MakeGameMode();
        }
    }
}
