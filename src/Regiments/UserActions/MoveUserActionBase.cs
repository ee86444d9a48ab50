/*
 * Holds the shared state and tuning for the move actions: which button confirms or cancels, where
 * a press started on screen and on the terrain, and the facing and width taken from a drag.
 * Derived classes run the state machine and call UpdateCursorData, then UpdateMoveData, on each
 * drag frame. AbortAction is the single reset back to Idle and runs after every finished order as
 * well.
 */
using meldefen.Regiments.UserActions.Move;
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
    /// <summary>
    /// Base class for Move user actions. Handles general 2-step (simple and complex) move activation logic.
    /// </summary>
    public abstract class MoveUserActionBase : UserAction
    {
        public enum eMoveState
        {
            Idle,
            Simple,
            Complex,
        }

        //visual
        public GameObject confirmObjPrefab;
        public GameObject declineObjPrefab;

        /// <summary>
        /// The distance the mouse must travel, measured against Input.mousePosition in screen
        /// pixels, before a press becomes a drag.
        /// </summary>
        protected const float SignificantDistance = 10;
        /// <summary>
        /// World drag lengths from 40 to 240 map linearly onto a width of 20 to 100 per platoon. A
        /// drag of 140 gives progress 0.5 and a width of 60. Lengths outside that range are clamped
        /// by InverseLerp.
        /// </summary>
        protected const float DragDistForMinWidth = 40;
        protected const float DragDistForMaxWidth = 240;
        protected const float MinWidthPerPlt = 20;
        protected const float MaxWidthPerPlt = 100;

        public eMoveState moveState { get; protected set; }
        public GroupDestinationMaker groupDM { get; protected set; }
        public Vector3 terrainStartPosition { get; protected set; }

        protected virtual int ConfirmMBID
        {
            get { return (int)MouseButton.Right; }
        }

        protected virtual int CancelMBID
        {
            get { return (int)MouseButton.Left; }
        }

        protected MoveCommandParameters mcp;
        protected Vector3 cursorStartPosition;
        protected Vector3 terrainEndPosition;

        /// <summary>
        /// Static, so all move actions share it and the last drag width carries over to later
        /// orders.
        /// </summary>
        public static float lastPerUnitWidth;

        protected override void Start()
        {
            base.Start();

            // Lerp at 0.25 gives a starting width of 40 per platoon.
            lastPerUnitWidth = Mathf.Lerp(MinWidthPerPlt, MaxWidthPerPlt, 0.25f); // start off slim
            moveState = eMoveState.Idle;
            groupDM = new GroupDestinationMaker();
        }

        protected virtual void UpdateCursorData()
        {
            // Outside the play field, the previous end point and width are kept.
            if (CursorData.active.isInPlayField)
            {
                terrainEndPosition = CursorData.active.terrainPosition;
                float dist = Vector3.Distance(terrainEndPosition, terrainStartPosition);
                float progress = Mathf.InverseLerp(DragDistForMinWidth, DragDistForMaxWidth, dist);
                lastPerUnitWidth = Mathf.Lerp(MinWidthPerPlt, MaxWidthPerPlt, progress);

            }
        }

        protected virtual void UpdateMoveData()
        {
            Vector3 offset = terrainEndPosition - terrainStartPosition;
            // A zero-length drag has no direction, so identity is used in place of a look
            // rotation.
            var rotation = (offset.magnitude == 0) ? Quaternion.identity : offset.HorizontalLookAt();
            rotation = rotation._Y();
            mcp = new MoveCommandParameters();
            mcp.rotation = rotation;
        }

        protected virtual bool ActivationCondition()
        {
            return hasGroupSelected
                   && Input.GetMouseButtonDown(ConfirmMBID)
                   && inputState.opportunisticActionsAllowed
                   && CursorData.active.isInPlayField
                   && !CursorData.active.isOverEnemyPlt
                   && inputState.isNormal;
        }

        protected virtual void AbortAction()
        {
            moveState = eMoveState.Idle;
        }

        protected bool IsMouseMovedSignificantly()
        {
            return Vector3.Distance(Input.mousePosition, cursorStartPosition) > SignificantDistance;
        }
    }
}
