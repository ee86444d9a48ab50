/*
 * Wraps any order as a loop step: the order is issued immediately, its first command is kept, and
 * the step ends when that command finishes or aborts.
 */
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.UserActions;
using meldefen.Regiments.UserActions.Move;

namespace meldefen.Regiments.AI.Roach
{
    public class OrderLoopStep : AbstractCommandLoopStep, ILoopStep
    {
        public OrderLoopStep(AbstractOrder order)
        {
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
