/*
 * Roach loop that becomes suitable when the dangerometer both allows and wants a retreat. On start
 * it leaves the swarm and issues a RetreatOrder, and it completes when that order's callback
 * fires.
 */
namespace meldefen.Regiments.AI.Roach
{
  public class RoachRetreatLoop : RoachLoopBase, IRoachLoop
  {
    public string debugName => "Retreat";

    public RoachRetreatLoop(RoachAI roach)
    {
      this.roach = roach;
      state = eState.Idle;
    }

    public virtual bool IsSuitable()
    {
      return roach.danger.CanRetreat() && roach.danger.WantsToRetreat();
    }

    public override bool isComplete => state == eState.Complete;

    public override void OnStart()
    {
      base.OnStart();
      
      state = eState.Active;
      // Leaves the swarm before the order is issued.
      roach.RemoveFromSwarm();
      RetreatOrder retreatOrder = new RetreatOrder(platoon);
      AddLoopStep(retreatOrder, OnRetreatComplete);
    }

    void OnRetreatComplete()
    {
      state = eState.Complete;
    }
  }
}
