/*
 * Turns a confirm-button press on the play field into a group move order through a three-state
 * machine that runs once per scene update. Idle waits for ActivationCondition and records the
 * press point. Simple issues a move facing away from the selection's centre of mass if the button
 * is released before the mouse travels far. Complex tracks a drag that sets both the facing and
 * the per-platoon width. Every path ends in MoveGroup, which asks groupDM for per-platoon
 * destinations and hands them to groupOM. The minimap entry skips the state machine.
 */
using System;
using System.Linq;
using UnityEngine;
using meldefen.Regiments.UserActions.Move;
using System.Collections.Generic;

namespace meldefen.Regiments.UserActions
{
    public class MoveUserAction : MoveUserActionBase
    {
        private static MoveUserAction _instance;
        public static MoveUserAction instance
        {
            get
            {
                // FindObjectsOfType also returns the derived move actions, so the filter keeps
                // only the plain one. First throws if none is left.
                if (_instance == null)
                    _instance = FindObjectsOfType<MoveUserAction>()
                        .First(ua => !(ua is ReverseMoveUserAction)
                                     && !(ua is FastMoveUserAction)
                                     && !(ua is DeployUserAction)
                                     && !(ua is ContextualMoveUserAction)
                                     && !(ua is AttackMoveUserAction));
                return _instance;
            }
        }

        protected GroupOrderMaker groupOM;

        protected override void Start()
        {
            base.Start();
            // groupOM exists only after Start, so no move can be issued before it runs.
            groupOM = new GroupOrderMaker(eVoiceReportTypes.Affirmative, eVoiceReportTypes.Negative, confirmObjPrefab, declineObjPrefab);
        }

        protected override void SceneUpdate()
        {
            base.SceneUpdate();

            MoveStateUpdate();
        }

        protected virtual void MoveStateUpdate()
        {
            switch (moveState)
            {
                case eMoveState.Idle:
                    if (ActivationCondition())
                    {
                        moveState = eMoveState.Simple;
                        cursorStartPosition = Input.mousePosition;
                        terrainStartPosition = CursorData.active.terrainPosition;
                        // The end position equals the start here, so the drag length stays zero
                        // until the cursor moves.
                        terrainEndPosition = CursorData.active.terrainPosition;
                    }
                    break;
                case eMoveState.Simple:
                    if (!IsMapClickAllowed())
                    {
                        AbortAction();
                    }
                    else if (Input.GetMouseButtonUp(ConfirmMBID))
                    {
                        // A release is checked before movement, so a release within
                        // SignificantDistance of the press still counts as a simple click.
                        SimpleMove();
                        AbortAction();
                    }
                    else if (Input.GetMouseButtonUp(CancelMBID))
                    {
                        AbortAction();
                    }
                    else if (IsMouseMovedSignificantly())
                    {
                        // Drag data is also computed on the switching frame, so the first Complex
                        // update already has mcp and a width.
                        UpdateCursorData();
                        UpdateMoveData();
                        moveState = eMoveState.Complex;
                    }
                    break;
                case eMoveState.Complex:
                    UpdateCursorData();
                    UpdateMoveData();
                    if (Input.GetMouseButtonUp(ConfirmMBID))
                    {
                        ComplexMove();
                        AbortAction();
                    }
                    else if (Input.GetMouseButtonUp(CancelMBID))
                    {
                        AbortAction();
                    }
                    break;
                default:
                    // Reached only for a value outside the three declared states.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Whether the cursor is in the play field
        /// </summary>
        public virtual bool IsMapClickAllowed()
        {
            return CursorData.active.isInPlayField;
        }

        /// <summary> Used by minimap listener, no visuals </summary>
        public void TrySimpleMoveFromMinimap(Vector3 mapPosition)
        {
            // Unlike ActivationCondition, this requires the cursor to be over UI and the state
            // machine to be Idle, so it cannot cut into a press in progress.
            if (!IsReadyForMinimapOrder()) return;
            var lookRot = (mapPosition - selectionCenterOfMass).HorizontalLookAt()._Y();

            MoveGroup(mapPosition, lookRot, new MoveCommandParameters());
        }
        protected bool IsReadyForMinimapOrder()
        {
            return hasGroupSelected
                   && moveState == eMoveState.Idle
                   && inputState.opportunisticActionsAllowed
                   && CursorData.active.isOverUI;
        }

        /// <summary> Used by ActiveOrderMarker System </summary>
        public void GetMovePoints(out List<Vector3> points, out Quaternion rot)
        {
            rot = mcp.isRotationSet ? mcp.rotation : Quaternion.identity;
            // Total width scales with the selection: 4 platoons at a lastPerUnitWidth of 40 span
            // 160.
            points = groupDM.GetMovePoints(selection.list, terrainStartPosition, rot, selection.Count * lastPerUnitWidth).ToList();
        }

        protected virtual void SimpleMove()
        {
            // Faces from the selection's centre of mass toward the click, so the group faces the
            // way it travels.
            var lookRot = (terrainStartPosition - selectionCenterOfMass).HorizontalLookAt()._Y();

            MoveGroup(terrainStartPosition, lookRot, new MoveCommandParameters());
        }

        protected virtual void ComplexMove()
        {
            var rot = mcp.isRotationSet ? mcp.rotation : Quaternion.identity;
            MoveGroup(terrainStartPosition, rot, this.mcp);
        }

        /// <summary>
        /// Simple and complex moves both end here. Simple clicks reuse lastPerUnitWidth, which only
        /// Start and drags change.
        /// </summary>
        protected virtual void MoveGroup(Vector3 groupDest, Quaternion groupRot, MoveCommandParameters mcp)
        {
            List<PltDestination> dests = groupDM.GetDestinations(selection.list, groupDest, groupRot, selection.Count * lastPerUnitWidth);
            groupOM.ParseDestinations(dests, mcp);
        }
    }
}
