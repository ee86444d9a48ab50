/*
 * Nexus for the mobile defence mode, adding a commander list and one separate commander reference
 * to the shared fields.
 */
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GameModes;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
	public class MobDefInitNexus : InitNexus<MobDefParameters, MobDefGameModeSetup, MobDefGMZoneManager> {
		public List<Commander> cmdrs;

		public Commander enyAtkCmdr;
	}
}
