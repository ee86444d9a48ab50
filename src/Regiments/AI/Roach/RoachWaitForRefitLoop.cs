/*
 * Keeps a roach waiting in a refit zone. The loop is suitable when the roach is out of combat,
 * inside a refit zone and not yet refitted to the given HP and ammo levels, which both default to
 * 1. Start clears the platoon's AI, and the loop completes once the refit reaches those levels.
 */
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.AI.Roach
{
  public class RoachWaitForRefitLoop : RoachLoopBase, IRoachLoop
  {
    public string debugName => "Refit";

    private float ammoRefitLevel;
    private float hpRefitLevel;

    public RoachWaitForRefitLoop(RoachAI roach, float hpRefitLevel = 1f, float ammoRefitLevel = 1f)
    {
      this.roach = roach;
      state = eState.Idle;
      this.hpRefitLevel = hpRefitLevel;
      this.ammoRefitLevel = ammoRefitLevel;
    }

    public virtual bool IsSuitable()
    {
      return
        !roach.platoon.status.IsInCombat &&
        roach.platoon.refit.isInRefitZone &&
        !roach.platoon.refit.IsRefitComplete(hpRefitLevel, ammoRefitLevel);
    }

    public override bool isComplete => state == eState.Complete;

    public override void OnStart()
    {
      base.OnStart();
      state = eState.Active;
      roach.platoon.ai.Clear();
    }

    public override void OnUpdate()
    {
      base.OnUpdate();

      if (state != eState.Active) { return; }
      
      // Only refit completion ends the loop; leaving the zone or entering combat afterwards does
      // not.
      if (roach.platoon.refit.IsRefitComplete(hpRefitLevel, ammoRefitLevel))
      {
        state = eState.Complete;
      }
    }
  }
}
