/*
 * Nexus for the meeting engagement mode, adding a commander list to the shared parameters, setup
 * and zone manager.
 */
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GameModes;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
	public class MeetEngInitNexus : InitNexus<MeetEngParameters, MeetEngGameModeSetup, MeetEngGMZoneManager> {
		public List<Commander> cmdrs;
	}
}
