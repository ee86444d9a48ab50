/*
 * Issues a terrain-aware group move with the left mouse button confirming and the right button
 * cancelling. A quick move sends the selection to the clicked terrain point, facing away from the
 * group's centre of mass, and UpdateMoveData keeps the terrain-aware pathfinding mode after the
 * base class refreshes the parameters.
 */
using meldefen.Regiments.GUI.WorldGUI;
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
    public class FastMoveUserAction : ContextualMoveUserAction, IContextualUserAction
    {
        private static FastMoveUserAction _instance;
        public static FastMoveUserAction instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<FastMoveUserAction>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Unity mouse button indices: 0 is the left button and 1 is the right button.
        /// </summary>
        protected override int ConfirmMBID => 0;
        protected override int CancelMBID => 1;

        protected override void SimpleMove()
        {
            var dest = terrainStartPosition;
            // The facing points from the selection's centre of mass to the click, so a group at
            // (0,0,0) sent to (100,0,0) faces +X.
            var rot = (terrainStartPosition - selectionCenterOfMass).HorizontalLookAt()._Y();

            mcp = new MoveCommandParameters { pfMode = ePathfindingMode.TerrainAware, rotation = rot, doMounted = true };
            MoveGroup(dest, rot, mcp);
        }

        protected override void UpdateMoveData()
        {
            base.UpdateMoveData();
            // Applied after the base update so that this mode is the one left in mcp.
            mcp.pfMode = ePathfindingMode.TerrainAware;
        }
    }
}
