/*
 * Moves a platoon to a point but halts whenever it spots something it can fire at, then resumes
 * the move when nothing is left to engage. It builds on MoveCommand's point and parameters,
 * replaces its completion test with a braking-distance check, and runs a two-state Move/Engage
 * machine in Execute. Targets come from the platoon's vision sensor reports.
 */
using UnityEngine;
using UnityEngine.AI;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Platoons.Modules;


namespace meldefen.Regiments
{
    public class AttackMoveCommand : MoveCommand, ITargetedCommand
    {
        private eCmdStates currentState;

        public AttackMoveCommand(Vector3 point) : base(point) {}
        public AttackMoveCommand(Vector3 point, MoveCommandParameters parameters) : base(point, parameters){}

        public override void OnStart()
        {
            currentState = eCmdStates.Move;
            MoveToPoint();
        }     
        
        /// <summary>
        /// The command finishes once the platoon is within the mover's braking distance of the
        /// point, or at once if the platoon has no movement module.
        /// </summary>
        public override bool IsExecuted()
        {
            if (NullChecks.IsNull(platoon.movement))
                return true;
            return platoon.DistanceTo(point) <= platoon.movement.mover.brakingDistance;
        }

        public override void Execute(float deltaTime)
        {
            if (IsExecuted()) return;
            switch(currentState)
            {
                case eCmdStates.Move:
                    // A transition happens only when the answer changes, so MoveTo and Stop are
                    // not re-issued every frame.
                    if(HasEngageableTargets())
                    {
                        EngageTargets();
                        currentState = eCmdStates.Engage;
                    }
                break;
                case eCmdStates.Engage:
                    if(!HasEngageableTargets())
                    {
                        MoveToPoint();
                        currentState = eCmdStates.Move;
                    }
                    break;
            }
        }

        protected virtual bool HasEngageableTargets()
        {
            // Reports with no line of sight, and spotted objects that are not ITargetable, are
            // skipped. The scan returns true at the first target some weapon is usable against.
            foreach(var report in platoon.vision.platoonSensor.reports.Values)
            {
                if (report.visibility == eVisibility.NoLOS) continue;
                var visTarget = report.visEnt.spottable as ITargetable;
                if (visTarget == null) continue;

                if (platoon.weaponQueries.IsUsableVsTarget(visTarget))
                    return true;
            }
            return false;
        }

        protected virtual void MoveToPoint()
        {            
            platoon.movement.MoveTo(point, mcp);
        }

        protected virtual void EngageTargets()
        {            
            // Engaging only stops the platoon. This method issues no fire orders.
            platoon.movement.Stop(true);
        }

        public override string Info()
        {
            return "AttackMove to " + point.ToString();
        }

        public Vector3 GetCurrentTarget() => point;

        private enum eCmdStates
        {
            Move,
            Engage
        }
    }
}
