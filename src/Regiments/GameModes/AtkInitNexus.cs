/*
 * Holds the attack mode's shared setup state, adding a commander list and one separate commander
 * reference to the generic nexus fields.
 */
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GameModes;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
	public class AtkInitNexus : InitNexus<AtkParameters, AtkGameModeSetup, AtkGMZoneManager> {
		public List<Commander> cmdrs;

		public Commander enyCACmdr;
	}
}
