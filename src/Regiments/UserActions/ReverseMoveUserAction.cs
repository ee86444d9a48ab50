/*
 * A move action that swaps the buttons, so left confirms and right cancels, and marks every order
 * it builds as reverse. Simple clicks pass the facing through FlipAcrossY. Drags keep the base
 * rotation and add isReverse.
 */
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
    public class ReverseMoveUserAction : ContextualMoveUserAction, IContextualUserAction
    {
        private static ReverseMoveUserAction _instance;
        public static ReverseMoveUserAction instance
        {
            get
            {
                if (_instance == null)
                    _instance = FindObjectOfType<ReverseMoveUserAction>();
                return _instance;
            }
        }
        protected override int ConfirmMBID { get { return (int)MouseButton.Left; } }
        protected override int CancelMBID { get { return (int)MouseButton.Right; } }

        protected override void SimpleMove()
        {
            var lookRot = (terrainStartPosition - selectionCenterOfMass).HorizontalLookAt()._Y();
            lookRot = lookRot.FlipAcrossY();
            // mcp is replaced here so that the reverse flag and the flipped rotation travel with
            // the order, instead of default parameters.
            mcp = new MoveCommandParameters()
            {
                isReverse = true,
                rotation = lookRot,
            };
            MoveGroup(terrainStartPosition, lookRot, mcp);
        }

        protected override void UpdateMoveData()
        {
            base.UpdateMoveData();
            mcp.isReverse = true;
        }
    }
}
