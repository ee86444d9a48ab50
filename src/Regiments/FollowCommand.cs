/*
 * Follow order aimed at a Transform. It issues no movement of its own: OnStart and Execute are
 * empty. It either never completes (constant) or completes when the platoon's movement reports its
 * destination reached. GetCurrentTarget exposes the followed Transform's live position.
 */
using UnityEngine;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments
{
    public class FollowCommand : Command, ITargetedCommand
    {
        private Transform followTarget;
        private bool constantFollow;

        public FollowCommand(Transform followTarget, bool constantFollow) 
        {
            this.followTarget = followTarget;
            this.constantFollow = constantFollow;
        }

        public override void OnStart()
        {
        }

        public override void Execute(float deltaTime)
        {
        }

        public override bool IsExecuted()
        {
            // A constant follow never finishes by itself. Only ClearStream can end it.
            if (constantFollow)
                return false;
            if (NullChecks.IsNotNull(platoon.movement))
                return platoon.movement.IsDestinationReached();
            else
                return true;
        }

        public Vector3 GetCurrentTarget() => followTarget.position;

        public override string Info()
        {
            var constString = constantFollow ? " (constant)" : " (once)";
            return "Follow " + followTarget.gameObject.name + constString;
        }

    } 
}
