/*
 * Shows this button's context marker while the fast-move action reports that it has context.
 */
using meldefen.Regiments.UserActions;

namespace meldefen.Regiments.GUI.PlayerGUI.Command
{
	public class FastMoveButtonController : CommandButtonController
	{
		protected override bool IsInContext()
		{
			return FastMoveUserAction.instance.hasContext;
		}
	}
}
