/*
 * Asset holding the dev mode's two dummy AI commander setups. MakeGameMode hands itself to a new
 * DevGameModeFactory and returns the mode that factory builds.
 */
using meldefen.Regiments.Commanders;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
	[CreateAssetMenu(menuName = "Gameplay/GameMode/Dev")]
	public class DevGameModeParameters : GameModeParametersBase {
		public CombinedCmdrSetup redDummyAISetup;
		public CombinedCmdrSetup blueDummyAISetup;



		#region Methods
		public override GameModeBase MakeGameMode(GameModeSetup gmSetup, out GameModeFactoryBase factory) {
			// The explicit cast throws InvalidCastException if gmSetup is a different
			// GameModeSetup subclass.
			factory = new DevGameModeFactory(this, (DevGameModeSetup)gmSetup);
			return factory.MakeGameMode();
		}
		#endregion

	}
}
