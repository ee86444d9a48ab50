/*
 * The rotate button is shown only when the selection holds at least one platoon that is not a
 * helicopter. Its context comes from the rotate action.
 */
using meldefen.Regiments.Platoons;
using meldefen.Regiments.UserActions;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Command
{
	public class RotateButtonController : RestrictedButtonController
	{
		protected override bool IsValidPlatoon(PlatoonCore plt)
		{
			return NullChecks.isNotNull(plt) && !plt.parameters.isHelicopter;
		}

		protected override bool IsInContext()
		{
			return RotateUserAction.instance.hasContext;
		}
	}
}
