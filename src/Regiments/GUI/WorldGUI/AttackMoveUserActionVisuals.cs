/*
 * While the attack-move action has context, the cursor is in the play field and the action asks
 * for visuals, it draws an arrow from the selection's center of mass to the order's start point;
 * otherwise the arrow is disabled. The base class's Start and Update run first.
 */
using meldefen.Regiments.UserActions;
using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI
{
	public class AttackMoveUserActionVisuals : MoveUserActionVisualsBase<AttackMoveUserAction>
	{
		public ArrowRenderer line;
		
		protected override void Start()
		{
			base.Start();
			// Set after base.Start, so the base works with the attack-move instance from then on.
			moveUserAction = AttackMoveUserAction.instance;
		}

		protected override void Update()
		{
			base.Update();

			if (moveUserAction.hasContext && CursorData.active.isInPlayField && moveUserAction.ShouldDrawVisuals())
			{
				// Simple (click) orders start at the cursor; other states use the point where the drag
				// began.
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
