/*
 * Base asset for commander setups. Subclasses create the commander component, add their extra
 * components and choose the slot the commander takes in CommandersManager.
 */
using UnityEngine;

namespace meldefen.Regiments.Commanders {
	public abstract class CommanderSetupParametersBase : ScriptableObject {

		public string serviceName;

		public abstract Commander AddCommander(GameObject cmdrGO);
		public abstract void AddSpecificComponents(Commander cmdr);
		public abstract void TakeSlot(Commander cmdr);

		public virtual void TakeSlot(Commander cmdr, eCommanderSlots slot) {
			CommandersManager.active.AddCommanderToSlot(cmdr, slot);
		}
	}
}
