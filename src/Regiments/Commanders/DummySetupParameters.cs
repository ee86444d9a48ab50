/*
 * Setup for a bare Commander with no extra components. Its TakeSlot(cmdr) places the commander in
 * the Dummy slot of CommandersManager.
 */
using UnityEngine;

namespace meldefen.Regiments.Commanders {

	[CreateAssetMenu(menuName = "Gameplay/CommanderSetup/Dummy")]
	public class DummySetupParameters : CommanderSetupParametersBase {

		public override Commander AddCommander(GameObject cmdrGO) {
			return cmdrGO.AddComponent<Commander>();
		}

		public override void AddSpecificComponents(Commander cmdr) { }

		public override void TakeSlot(Commander cmdr) {
			CommandersManager.active.AddCommanderToSlot(cmdr, eCommanderSlots.Dummy);
		}
	}
}
