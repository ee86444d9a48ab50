/*
 * Moves a swarm member to a cover point that CoverManager picks from the swarm's center of mass,
 * its facing and the roach's formation slot, and turns the platoon toward the nearest enemy spawn
 * zone. OnStart records the chosen point, or the current position when no point at least 50 units
 * away is found. IsSuitable rejects the loop while the roach is within 50 units of that record. It
 * also needs an active ZoneManager and at least one enemy spawn zone. The loop completes in
 * OnUpdate once it is no longer suitable.
 */
using System.Linq;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Zones;
using MoreLinq;
using UnityEngine;
using UnityEngine.AI;

namespace meldefen.Regiments.AI.Roach
{
  public class RoachTakeCoverLoop : RoachLoopBase, IRoachLoop
  {
    protected Vector3? lastCoverPosition;

    public virtual string debugName => "TakeCover";

    public RoachTakeCoverLoop(RoachAI roach)
    {
      this.roach = roach;
      state = eState.Idle;
    }
    
    public virtual bool IsSuitable()
    {
      if (swarm == null) { return false; }
      
      if (lastCoverPosition != null &&
          roach.position.XZDistTo(lastCoverPosition.Value) < 50f)
      {
        return false;
      }

      if (ZoneManager.active.isNull()) return false;
      
      eSides enemySide = roach.side.GetOppositeSide();
      int spawnZoneCount = ZoneManager.active.spawnZones.FindAllZonesForSide(enemySide).Count();
      if (spawnZoneCount == 0) return false;
      
      return true;
    }

    public override bool isComplete => state == eState.Complete;
    
    public override void OnStart()
    {
      base.OnStart();
      
      state = eState.Active;

      if (FindCover(out Vector3 coverPos))
      {
        IssueMoveOrder(coverPos);
        // Recording the position blocks an immediate rerun. On failure the current position is
        // stored, so the roach must move 50 units before trying again.
        lastCoverPosition = coverPos;
      }
      else
      {
        lastCoverPosition = roach.position;
      }
    }

    protected virtual void IssueMoveOrder(Vector3 coverPos)
    {
      MoveOrder moveOrder = new MoveOrder();
      eSides enemySide = roach.side.GetOppositeSide();
      // Faces the enemy spawn zone nearest to the platoon. IsSuitable has already checked that at
      // least one exists.
      Vector3 enemySpawnZonePos = ZoneManager.active.spawnZones.FindAllZonesForSide(enemySide)
        .MinBy(z => z.core.queries.GetDistanceTo(platoon.GetPosition())).core.position;
      
      MoveCommandParameters moveParams =
        new MoveCommandParameters
        {
          rotation = WPUtils.LookRotation(enemySpawnZonePos-coverPos)
        };
      moveOrder.Init(platoon, coverPos,false, moveParams);
      moveOrder.Issue();
    }
    
    protected virtual bool FindCover(out Vector3 point)
    {
      Vector3 forming = swarm.formations.GetPosition(roach);
      point = CoverManager.active.GetSmartPoint
        (swarm.centerOfMass, swarm.forward, forming, swarm.formations.formWidth);
      // A point closer than 50 XZ units counts as no cover, matching the distance IsSuitable uses
      // to block reruns.
      return roach.position.XZDistTo(point) >= 50f;
    }

    public override void OnUpdate()
    {
      base.OnUpdate();

      if (state != eState.Active) { return; }

      if (!IsSuitable())
      {
        state = eState.Complete;
        return;
      }
    }
  }
}
