/*
 * Turns a move order to a fixed position into a loop step for the roach's platoon. The order is
 * issued as soon as the step is built, and both finishing and aborting the command end the step
 * through the inherited OnCommandFinish handler.
 */
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.UserActions.Move;

namespace meldefen.Regiments.AI.Roach
{
    public class MoveLoopStep : AbstractCommandLoopStep, ILoopStep
    {
        private RoachAI emittingRoach;
        UnityEngine.Vector3 targetPOI;

        public MoveLoopStep(RoachAI emittingRoach, UnityEngine.Vector3 targetPOI)
        {
            MoveOrder order = new MoveOrder();
            order.Init(emittingRoach.platoon, targetPOI);

            this.emittingRoach = emittingRoach;
            this.targetPOI = targetPOI;
            this.issuedCmd = order.Issue()[0];
            this.issuedCmd.FinishedExecution += OnCommandFinish;
            this.issuedCmd.AbortedExecution += OnCommandFinish;
        }

        public void OnUpdate()
        {
        }

        public virtual void OnDrawGizmos()
        {
        }
    }
}
