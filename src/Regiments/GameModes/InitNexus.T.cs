/*
 * Generic scene component bundling a mode's parameters, setup and zone manager, so the mode's
 * parts can share them after a single Init call.
 */
using UnityEngine;

namespace meldefen.Regiments.GameModes {
	public abstract class InitNexus<T, Y, V> : MonoBehaviour
		where T : GameModeParametersBase
		where Y : GameModeSetup
		where V : GameModeZoneManagerBase {

		public T parameters;
		public Y gmSetup;
		public V zoneManager;

		/// <summary>
		/// Replaces all three references together, with no null checks.
		/// </summary>
		public void Init(T parameters, Y gmSetup, V zoneManager) {
			this.parameters = parameters;
			this.gmSetup = gmSetup;
			this.zoneManager = zoneManager;
		}
	}
}
