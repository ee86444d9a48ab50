/*
 * Leaves the platoon test to UnloadOrder.IsValidPlatoon, so the button and the order accept the
 * same platoons.
 */
using meldefen.Regiments.Platoons;
using meldefen.Regiments.UserActions;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Command
{
	public class UnloadButtonController : RestrictedButtonController
	{
		protected override bool IsValidPlatoon(PlatoonCore plt)
		{
			return UnloadOrder.IsValidPlatoon(plt);
		}
	}
}
