/*
 * The reverse button is shown when any selected platoon is non-null. Its context marker follows
 * the reverse-move action's context.
 */
using meldefen.Regiments.Platoons;
using meldefen.Regiments.UserActions;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Command
{
	public class ReverseButtonController : RestrictedButtonController
	{
		protected override bool IsValidPlatoon(PlatoonCore plt)
		{
			return NullChecks.isNotNull(plt);
		}

		protected override bool IsInContext()
		{
			return ReverseMoveUserAction.instance.hasContext;
		}
	}
}
