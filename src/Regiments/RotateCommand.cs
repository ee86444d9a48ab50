/*
 * Turns a platoon to a given rotation and completes when the mover reports it has finished
 * rotating. On normal completion it stops movement with false, and on abort with true, the same
 * pairing MoveCommand uses.
 */
using UnityEngine;

namespace meldefen.Regiments
{
    public class RotateCommand : Command
    {
        protected Quaternion rotation;

        public RotateCommand(Quaternion rotation)
        {
            this.rotation = rotation;
        }

        public override void OnStart()
        {
            platoon.movement.RotateTo(rotation);
        }

        public override void Execute(float deltaTime)
        {
            isExecuting = true;
        }

        public override bool IsExecuted()
        {
            // A platoon without a movement module completes at once.
            if (NullChecks.IsNull(platoon.movement))
                return true;
            return platoon.movement.mover.hasRotatedAtEnd;
        }

        public override void OnFinishExecution()
        {
            base.OnFinishExecution();
            platoon.movement.Stop(false);
        }

        public override void OnAbortExecution()
        {
            base.OnAbortExecution();
            platoon.movement.Stop(true);
        }

        public override string Info()
        {
            return "Rotation";
        }
    }
}
