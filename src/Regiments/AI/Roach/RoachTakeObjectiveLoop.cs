/*
 * Sends a roach with swarm ID 2 or lower to a random point inside an objective zone its side does
 * not hold, but only when the roach is within 50 units of that zone. The loop completes once the
 * zone belongs to the roach's side. Mechanized platoons weigh dismounting on each update using the
 * default combat ranges.
 */
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Zones;
using UnityEngine;
using UnityEngine.AI;

namespace meldefen.Regiments.AI.Roach
{
  public class RoachTakeObjectiveLoop : RoachLoopBase, IRoachLoop
  {
    private ObjectiveZone objZone;

    public string debugName => $"Take Obj";

    public RoachTakeObjectiveLoop(RoachAI roach, ObjectiveZone objZone)
    {
      this.roach = roach;
      this.objZone = objZone;
      state = eState.Idle;
    }
    
    public virtual bool IsSuitable()
    {
      if (roach.swarmID > 2) { return false; }
      if (objZone.core.allegiance.BelongsTo(roach.side)) { return false; }
      if (objZone.core.queries.GetDistanceTo(platoon.position) >= 50) { return false; }
      return true;
    }

    public override bool isComplete => state == eState.Complete;

    public override void OnStart()
    {
      state = eState.Active;
      MoveOrder moveOrder = new MoveOrder();
      // The destination is picked once at start and is not re-picked while the loop runs.
      moveOrder.Init(platoon, objZone.core.queries.GetRandomPointInsideZone(), false);
      moveOrder.Issue();
    }

    public override void OnUpdate()
    {
      base.OnUpdate();

      if (state != eState.Active) { return; }
      
      if (objZone.core.allegiance.BelongsTo(roach.side))
      {
        state = eState.Complete;
      }

      // This still runs on the update where the state turns Complete.
      if (platoon.parameters.isMechanized)
      {
        RoachUtils.ConsiderDismounting_Combat(roach, null);
      }
    }
  }
}
