/*
 * Builds the development game mode in a fixed order. First comes a game object under the game
 * controller holding the mode, then the world commander, then commanders from the setup plus two
 * dummy AI setups, then starting zones for both sides, and finally the HUD and report elements.
 * Starting zones come from a DevModePA in the scene if one is found. Otherwise they come from two
 * fixed positions placed opposite each other through the origin.
 */
using meldefen.Mapping.GPPoints;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Zones;
using System;
using UnityEngine;
using static meldefen.Regiments.Commanders.CommanderFactory;

namespace meldefen.Regiments.GameModes {
	public class DevGameModeFactory : GameModeFactoryBase {
		protected DevGameModeParameters parameters;
		protected DevGameModeSetup gmSetup;



		#region Constructors
		public DevGameModeFactory(DevGameModeParameters parameters, DevGameModeSetup gmSetup) {
			this.parameters = parameters;
			this.gmSetup = gmSetup;
		}
		#endregion


		public override GameModeBase MakeGameMode() {

			// Game Mode Object
			GameObject goMode = new GameObject(parameters.name);
			goMode.transform.SetParent(GameController.active.transform);

			DevGameMode gameMode = goMode.AddComponent<DevGameMode>();
			gameMode.Init();

			// World Commander
			CommanderFactory.active.MakeWorldCmdr();

			// Commanders
			ProcessCommanderSetups(gmSetup.cmdrSetups);
			// Setup commanders are added before the red and blue dummy AI setups, so they are
			// built first.
			var CmdrFactory = new GameModeCmdrFactory();
			CmdrFactory.AddCommanderSetups(gmSetup.cmdrSetups);
			CmdrFactory.AddCommanderSetup(parameters.redDummyAISetup);
			CmdrFactory.AddCommanderSetup(parameters.blueDummyAISetup);
			var commanders = CmdrFactory.MakeCommanders();

			// Zones
			{
				// Only one DevModePA is used; any further instance in the scene is ignored.
				DevModePA npaSpawn = UnityEngine.Object.FindObjectOfType<DevModePA>();
				if (npaSpawn == null) {
					var factory = MapZoneFactory.active;
					// Blue's zone sits at the XZ of Vector3.one scaled by 100, and Red's sits at
					// the same point negated; both get a size argument of 100.
					factory.MakeCompositeStartingZone(eSides.Blue, Vector3.one._XZ() * 100, 100);
					factory.MakeCompositeStartingZone(eSides.Red, Vector3.one._XZ() * -100, 100);
				}
				else {
					// One red zone is made per red point and one blue zone per blue point, with no
					// active check on the points.
					npaSpawn.redSpawns.points.ForEach(p => MapZoneFactory.active.MakeCompositeStartingZone(eSides.Red, p.worldPos, 100));
					npaSpawn.blueSpawns.points.ForEach(p => MapZoneFactory.active.MakeCompositeStartingZone(eSides.Blue, p.worldPos, 100));
				}
			}

			// Elements
			InstantiateAuxElements(parameters);

			return gameMode;
		}
	}
}
