/*
 * Deploy preview bound to the deploy action, drawn through the move-visuals base only in the
 * Complex move state.
 */
using meldefen.Regiments.UserActions;

namespace meldefen.Regiments.GUI.WorldGUI
{
	public class DeployUserActionVisuals : MoveUserActionVisualsBase<DeployUserAction>
	{
		protected override void Start()
		{
			base.Start();
			moveUserAction = DeployUserAction.instance;
		}

		protected override bool ShouldDraw()
		{
			return moveUserAction.moveState == MoveUserActionBase.eMoveState.Complex;
		}
	}
}
