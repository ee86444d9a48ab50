/*
 * Attack-move variant of the contextual move action. Left click confirms, right click cancels, and
 * confirmed destinations become an attack-move order rather than a plain move. Start builds the
 * group order maker and the destination maker and routes reachable destinations to
 * ParseReachableDestinations. That method gathers the platoons and points into one order and
 * issues it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using meldefen.Regiments.UserActions.Move;
using MoreLinq;

namespace meldefen.Regiments.UserActions
{
    public class AttackMoveUserAction : ContextualMoveUserAction, IContextualUserAction
    {
        public static AttackMoveUserAction instance
        {
            get
            {
                // The instance is looked up once with FindObjectOfType and cached. A destroyed
                // Unity object compares equal to null, so in that case the lookup runs again.
                if (_instance == null)
                {
                    _instance = FindObjectOfType<AttackMoveUserAction>();
                }
                return _instance;
            }
        }
        private static AttackMoveUserAction _instance;
        protected override int ConfirmMBID { get { return 0; } }
        protected override int CancelMBID { get { return 1; } }

        protected override void Start()
        {
            base.Start();
            groupOM = new GroupOrderMaker(eVoiceReportTypes.Affirmative, eVoiceReportTypes.Negative, confirmObjPrefab, declineObjPrefab);
            groupOM.ReachableParser = ParseReachableDestinations;
            groupDM = new GroupDestinationMaker();
        }

        public bool ShouldDrawVisuals()
        {
            // Visuals show only while this action holds context and the pointer is over the play
            // field or the minimap.
            return hasContext && (CursorData.active.isInPlayField || GUI.PlayerGUI.Minimap.MinimapCamTraverse.instance.IsPointerOver );
        }

        protected void MoveGroupTo(Vector3 point)
        {
            // Every platoon gets the same facing, from the selection's center of mass toward the
            // target point.
            Quaternion commonRot = WPUtils.HorizontalLookAt(point - selectionCenterOfMass);
            var cmdParams = new MoveCommandParameters { rotation = commonRot };

            // The spread width is the selection count times the last per-unit width from the move
            // action. Example: 4 platoons at width 10 give 40.
            var destinations = groupDM.GetDestinations(selection.list, point, commonRot, selection.Count * MoveUserActionBase.lastPerUnitWidth);

            groupOM.ParseDestinations(destinations, cmdParams);
        }

        protected virtual void MoveGroup()
        {
            Vector3 point = CursorData.active.terrainPosition;
            MoveGroupTo(point);
        }

        protected virtual void ParseReachableDestinations(IEnumerable<PltDestination> destinations, MoveCommandParameters mcp)
        {
            var order = new AttackMoveOrder();
            // Platoons and points come from the same destinations in the same order, so entry i of
            // each list belongs together.
            order.Init(destinations.Select((d) => d.plt).ToList(),
                         destinations.Select((d) => d.point).ToList(),
                         UserAction.isAdditive,
                         mcp);
            order.Issue();
        }
    }
}
