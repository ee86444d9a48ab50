/*
 * Nexus for the warfare mode, holding that mode's commander group and exposing a static active
 * instance.
 */
using UnityEngine;

namespace meldefen.Regiments.GameModes {
	public class WarfareInitNexus : InitNexus<WarfareParameters, WarfareGameModeSetup, WarfareGMZoneManager> {
		public WarfareCmdrFactory.WarfareCommanders wfCmdrs;

		/// <summary>
		/// Reads the instance through a static SceneSingletonAccessor created with false.
		/// </summary>
		public static WarfareInitNexus active => ia.instance;
		static SceneSingletonAccessor<WarfareInitNexus> ia = new SceneSingletonAccessor<WarfareInitNexus>(false);

	}
}
