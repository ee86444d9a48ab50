/*
 * Adds an arrow to the move visuals for the reverse move action. The arrow runs from the
 * selection's center of mass to the cursor in the Simple state, or to the start position
 * otherwise. It is shown only while the action has a context and the cursor is over the play
 * field.
 */
using UnityEngine;
using meldefen.Regiments.UserActions;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class ReverseMoveUserActionVisuals : MoveUserActionVisualsBase<ReverseMoveUserAction>
    {
        [Header("Line")]
        public ArrowRenderer line;

        protected override void Start()
        {
            base.Start();

            // The base Update dereferences moveUserAction, so it must be set here, before any
            // Update runs.
            moveUserAction = ReverseMoveUserAction.instance;
        }

        protected override void Update()
        {
            base.Update();

            if(moveUserAction.hasContext && CursorData.active.isInPlayField)
            {
                // In the Simple state the arrow follows the cursor. In the Complex state it points
                // at the chosen start position.
                Vector3 moveTarget = moveUserAction.moveState == MoveUserAction.eMoveState.Simple ? CursorData.active.terrainPosition : moveUserAction.terrainStartPosition;

                line.Draw(moveUserAction.selectionCenterOfMass, moveTarget);
                line.enabled = true;
            }
            else
            {
                line.enabled = false;
            }
        }
    }
}
