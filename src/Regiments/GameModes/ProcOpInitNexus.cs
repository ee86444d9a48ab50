/*
 * Nexus for the procedural operation mode, holding that mode's commander group and exposing a
 * static active instance.
 */
using UnityEngine;

namespace meldefen.Regiments.GameModes {
	public class ProcOpInitNexus : InitNexus<ProcOpParameters, ProcOpGameModeSetup, ProcOpGMZoneManager> {
		public ProcOpCmdrFactory.ProcOpCommanders wfCmdrs;

		/// <summary>
		/// Reads the instance through a static SceneSingletonAccessor created with false.
		/// </summary>
		public static ProcOpInitNexus active => ia.instance;
		static SceneSingletonAccessor<ProcOpInitNexus> ia = new SceneSingletonAccessor<ProcOpInitNexus>(false);

	}
}
