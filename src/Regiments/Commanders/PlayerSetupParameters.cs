/*
 * Setup asset for the human player. It adds a PlayerCommander and instantiates the player control
 * prefabs and HUD structures under the commander's transform. It creates the supply, operation and
 * engineering point controllers on the commander's GameObject and stores them in the commander's
 * fields. Finally it registers the commander as a regular one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Commanders {

	[CreateAssetMenu(menuName = "Gameplay/CommanderSetup/Player")]
	public class PlayerSetupParameters : CommanderSetupParametersBase {

		public GameObject playerControls;

		public GameObject playerSpawnersControls;

		[Space(5f)] public List<HUDStructure> hudStructures;

		public override Commander AddCommander(GameObject cmdrGO) {
			return cmdrGO.AddComponent<PlayerCommander>();
		}

		public override void AddSpecificComponents(Commander cmdr) {
			var cmdrGO = cmdr.gameObject;

			WPUtils.Instantiate(playerControls, cmdrGO.transform, false);

			// Spawner controls are instantiated when the global override allows them, and always
			// when running in the editor.
			if(GLOBALOVERRIDES.active.allowPltSpawners || Application.isEditor) {
				WPUtils.Instantiate(playerSpawnersControls, cmdrGO.transform, false);
			}

			(cmdr as PlayerCommander).supplyPoints = cmdrGO.AddComponent<SupplyPointsController>();
			(cmdr as PlayerCommander).operationPoints = cmdrGO.AddComponent<OperationPointsController>();
			(cmdr as PlayerCommander).engPoints = cmdrGO.AddComponent<EngineeringPointsController>();

			foreach(var hudStructure in hudStructures) {
				var structInstance = hudStructure.Instantiate();
				structInstance.transform.SetParent(cmdrGO.transform, false);
			}
		}

		public override void TakeSlot(Commander cmdr) {
			CommandersManager.active.AddRegularCommander(cmdr);
		}
	}
}
