/*
 * Move-order preview: the base visuals, bound to the move action after base Start.
 */
using meldefen.Regiments.UserActions;

namespace meldefen.Regiments.GUI.WorldGUI
{
	public class MoveUserActionVisuals : MoveUserActionVisualsBase<MoveUserAction>
	{
		protected override void Start()
		{
			base.Start();
			moveUserAction = MoveUserAction.instance;
		}
	}
}
