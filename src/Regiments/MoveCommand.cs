/*
 * Moves a platoon to a point using the given movement parameters. OnStart issues the move and
 * keeps the returned PathWalker so the current path can be queried. The command completes when
 * movement reports the destination reached. For mounted moves, a platoon in Special mode is
 * switched to Standard for the trip and switched back on normal completion.
 */
using UnityEngine.AI;
using UnityEngine;
using meldefen.Regiments.Vision;
using meldefen.Regiments.Platoons.Modules;
using meldefen.Regiments.Navigation;
using meldefen.Regiments.Platoons;
using System.Collections.Generic;

namespace meldefen.Regiments
{
    public class MoveCommand : Command, IPathCommand
    {
        public Vector3           point { get; protected set; }
        public MoveCommandParameters mcp { get; protected set; }
        public PathWalker issuedPathWalker { get; protected set; }
        protected bool shouldRevertMode;

        public List<Vector3> GetCurrentPathCorners()
        {
            // When there is no walker or its path is empty, falls back to a one-point list holding
            // the destination.
            if (issuedPathWalker != null && issuedPathWalker.path.Count > 0)
                return issuedPathWalker.path;
            return point.AsList();
        }

        public MoveCommand(Vector3 point)
        {
            this.point = point;
            mcp = new MoveCommandParameters();
        }

        public MoveCommand(Vector3 point, MoveCommandParameters parameters)
        {
            this.point = point;
            this.mcp = parameters;
        }

        public override void OnStart()
        {
            issuedPathWalker = platoon.movement.MoveTo(point, mcp);

            // The mode switch applies only when doMounted is set and the platoon is in Special.
            // shouldRevertMode records that this command made the switch.
            if(mcp.doMounted)
            if (platoon.mode.currentMode == ePltMode.Special)
            {
                platoon.mode.SwitchTo(ePltMode.Standard);
                shouldRevertMode = true;
            }
        }

        public override void Execute(float deltaTime)
        {
            isExecuting = true;
        }

        public override bool IsExecuted()
        {
            if (NullChecks.IsNull(platoon.movement))
                return true;
            return platoon.movement.IsDestinationReached();
        }

        public override void OnFinishExecution()
        {
            base.OnFinishExecution();
            platoon.movement.Stop(false);
            // Reverts to Special only if this command switched modes and the platoon is still
            // Standard. That avoids undoing a mode change made by something else during the move.
            if (mcp.doMounted && shouldRevertMode && platoon.mode.currentMode == ePltMode.Standard)
                platoon.mode.SwitchTo(ePltMode.Special);
        }

        public override void OnAbortExecution()
        {
            base.OnAbortExecution();
            // An abort stops with true, unlike finish, and does not restore the mode switched in
            // OnStart.
            platoon.movement.Stop(true);
        }

        public override string Info()
        {
            return "Move to " + point.ToString();
        }
    }
}
