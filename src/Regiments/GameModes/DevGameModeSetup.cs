/*
 * Skirmish setup for the dev mode whose night flag comes from a serialized field instead of the
 * base atmosphere lookup.
 */
using meldefen.Regiments.Commanders;
using System;
using System.Collections.Generic;

namespace meldefen.Regiments.GameModes {
	[Serializable]
	public class DevGameModeSetup : SkirmishGameModeSetup {
		#region Props & Fields
		public bool SetAsNight;
		#endregion


		public override bool isNight => SetAsNight;

		#region Constructors
		public DevGameModeSetup(List<CombinedCmdrSetup> cmdrSetups) : base(cmdrSetups) { }
		#endregion

	}
}
