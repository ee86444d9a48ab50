/*
 * Collects commander setups, singly or in lists, and on MakeCommanders asks the active
 * CommanderFactory to build one commander per setup in the order they were added. Setups stay in
 * the list after building, so a second MakeCommanders call builds each one again.
 */
using meldefen.Regiments.Commanders;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
	public class GameModeCmdrFactory {
		protected List<CombinedCmdrSetup> cmdrSetups = new List<CombinedCmdrSetup>();



		#region Methods

		public virtual List<Commander> MakeCommanders() {
			return MakeCommandersFromSetups(cmdrSetups);
		}

		public virtual void AddCommanderSetup(CombinedCmdrSetup setup) {
			cmdrSetups.Add(setup);
		}

		public virtual void AddCommanderSetups(List<CombinedCmdrSetup> setups) {
			// A null list is skipped, but null entries inside a list are still added.
			if (setups == null) {
				return;
			}
			cmdrSetups.AddRange(setups);
		}

		protected virtual List<Commander> MakeCommandersFromSetups(List<CombinedCmdrSetup> cmdrSetups) {
			List<Commander> commanders = new List<Commander>();
			foreach (var item in cmdrSetups) {
				Commander commander = CommanderFactory.active.MakeCommander(item);
				commanders.Add(commander);
			}

			return commanders;
		}
		#endregion
	}
}
