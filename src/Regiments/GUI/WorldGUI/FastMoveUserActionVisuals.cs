/*
 * While the fast-move action has context and the cursor is in the play field, it draws an arrow
 * from the selection's center of mass to the order's start point; otherwise the arrow is disabled.
 * The base class's Start and Update run first.
 */
using meldefen.Regiments.UserActions;
using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI
{
	public class FastMoveUserActionVisuals : MoveUserActionVisualsBase<FastMoveUserAction>
	{
		[Header("Line")]
		public ArrowRenderer line;

		protected override void Start()
		{
			base.Start();
			moveUserAction = FastMoveUserAction.instance;
		}

		protected override void Update()
		{
			base.Update();

			if (moveUserAction.hasContext && CursorData.active.isInPlayField)
			{
				// Simple (click) orders start at the cursor; otherwise the drag start is used.
				var start = moveUserAction.moveState == MoveUserActionBase.eMoveState.Simple ?
					CursorData.active.terrainPosition :
					moveUserAction.terrainStartPosition;

				line.Draw(moveUserAction.selectionCenterOfMass, start);
				line.enabled = true;
			}
			else
			{
				line.enabled = false;
			}
		}
	}
}
