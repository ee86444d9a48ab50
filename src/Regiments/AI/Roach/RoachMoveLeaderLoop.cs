/*
 * Moves the swarm's leader roach along a list of points of interest, one leg at a time. Given a
 * single target, the path is built in OnStart: a direct path in the first 120 seconds or when
 * flanking is off, a deformed one otherwise. Given a ready list, that list is used as is and may
 * loop. Each leg is a MoveToPOILoopStep whose completion callback advances to the next leg. While
 * active, the leader slows down when followers fall behind their formation slots, and the speed
 * modifier is reset to 1 on completion.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Math3d;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.Platoons;
using UnityEngine;
using MoreLinq;

namespace meldefen.Regiments.AI.Roach
{
  public class RoachMoveLeaderLoop : RoachMoveLoopBase, IRoachLoop
  {
    protected PointOfInterest finalPOI;
    protected List<PointOfInterest> POIs;
    /// <summary>
    /// Index of the next POI to issue; without looping it reaches POIs.Count after the last leg,
    /// which IsSuitable treats as finished.
    /// </summary>
    protected int currentPOIid;
    protected bool needsToConstructPath;
    protected bool loopPath;
    
    public string debugName => $"MoveLeader ({roach.platoon.movement.AISpeedMod.value.ToString("0.00")})";
    
    public RoachMoveLeaderLoop(RoachAI roach, PointOfInterest targetPOI)
    {
      this.roach = roach;
      state = eState.Idle;

      finalPOI = targetPOI;
      needsToConstructPath = true;
      // A two-point path keeps POIs non-empty so IsSuitable can pass before OnStart replaces it
      // with the real path.
      POIs = SwarmPathfinding.MakePOIsForPath(new List<Vector3>() { Vector3.zero, Vector3.forward});
    }

    public RoachMoveLeaderLoop(RoachAI roach, List<PointOfInterest> POIs, bool loopPath)
    {
      // Rejected here because finalPOI is taken from the last entry of the list.
      if (POIs.IsNullOrEmpty())
      {
        throw new UnityException("RoachMoveLeaderLoop Exception: POI List null or empty");
      }
      
      this.roach = roach;
      state = eState.Idle;

      finalPOI = POIs.Last();
      needsToConstructPath = false;
      this.loopPath = loopPath;
      this.POIs = POIs;
    }
    
    public virtual bool IsSuitable()
    {
      if (swarm == null) { return false; }
      if (POIs == null || POIs.Count == 0) { return false; }
      // A non-looping path is used up once every POI has been issued.
      if (!loopPath && currentPOIid == POIs.Count) { return false; }
      
      if (swarm.roachLister.leaderRoach != roach) { return false; }
      return true;
    }

    public override bool isComplete => state == eState.Complete;

    public override void OnCompletion()
    {
      base.OnCompletion();
      
      roach.platoon.movement.AISpeedMod.value = 1f;
    }

    public override void OnStart()
    {
      state = eState.Active;
      if (needsToConstructPath)
      {
        currentPOIid = 0;
        // Before 120 seconds of passed time, or when flanking is off, the leader takes the direct
        // path; after that it takes the deformed one.
        if (GameController.active.timeModule.timePassed < 120f || !swarm.behaviour.flankingAllowed)
        {
          POIs = SwarmPathfinding.MakePOIsForPath
            (SwarmPathfinding.ConstructPathToZone(swarm, finalPOI.tracker.position, eNavQueryType.PreferOpen));
        }
        else
        {
          POIs = SwarmPathfinding.MakePOIsForPath
            (SwarmPathfinding.ConstructDeformedPathTo(swarm, finalPOI.tracker.position, 0f, 0.33f, eNavQueryType.PreferOpen));
        }
      }
      
      IssueMoveOrder();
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

      // A leader with no followers has no one to wait for.
      if (swarm.roachLister.roachCount <= 1)
      {
        roach.platoon.movement.AISpeedMod.value = 1f;
      }
      else
      {
        // Example: the worst follower is 120 units from its slot, giving slack (120-80)/80 = 0.5
        // and a target modifier of 0.5. The clamp keeps the leader at 20% speed or more, and the
        // Lerp by deltaTime eases toward the target instead of jumping.
        float maxRoachSlack = swarm.roachLister.roaches.Max((r) => GetRoachSlack(r));
        float speedMod = 1f - maxRoachSlack;
        speedMod = Mathf.Clamp(speedMod, 0.2f, 1f);
        float currentMod = roach.platoon.movement.AISpeedMod.value;
        roach.platoon.movement.AISpeedMod.value = Mathf.Lerp(currentMod, speedMod, Time.deltaTime);
      }

      if (roach.platoon.parameters.isMechanized)
      {
        DismountUpdate();
      }
    }

    /// <summary>
    /// Callback passed to AddLoopStep. It drops the finished step, stops when the path is used up
    /// or the roach is no longer leader, and otherwise issues the next leg.
    /// </summary>
    protected void OnLegCompleted()
    {
      RemoveTopStep();
      
      if (!IsSuitable())
      {
        state = eState.Complete;
        return;
      }

      IssueMoveOrder();
    }

    private void IssueMoveOrder()
    {
      // The lookahead POI is null on the last leg and always null when looping; otherwise it is
      // the POI after the current one.
      PointOfInterest peekPOI =
        currentPOIid >= POIs.Count -1 || loopPath ? null : POIs[(currentPOIid + 1) % POIs.Count];
      
      // Logs the counts so an index outside the list can be diagnosed before it is used.
      if (currentPOIid >= POIs.Count || currentPOIid < 0)
      {
        Debug.Log($"MoveLeaderLoop Issue: POI count {POIs.Count}, currentPOIid {currentPOIid}");
      }
      var thisPOI = POIs[currentPOIid];
      
      // The length covers the whole POI list, not the remaining legs. At 800 units or more, a
      // non-helicopter platoon gets the step's last flag set.
      var path = POIs.Select(p => p.tracker.position).ToList();
      float distance = PathUtils.GetLength(path);

      MoveToPOILoopStep step =
        new MoveToPOILoopStep(roach, thisPOI, peekPOI, !platoon.parameters.isHelicopter && distance >= 800f);
      // Advances before the step is added. When looping with 3 POIs, index 2 wraps to 0.
      currentPOIid = loopPath ? (currentPOIid + 1) % POIs.Count : currentPOIid + 1;
      AddLoopStep(step, OnLegCompleted);
    }

    /// <summary>
    /// Returns 0 for the leader itself. For other roaches, distance to the formation slot maps to 0
    /// at 80 units or less, rising linearly to 1 at 160 units or more.
    /// </summary>
    protected float GetRoachSlack(RoachAI roach)
    {
      if (roach == this.roach) { return 0f; }
      
      Vector3 rolePos = swarm.formations.GetPosition(roach);
      float slack = roach.platoon.DistanceTo(rolePos);
      return Mathf.Clamp01((slack - 80) / 80);
    }

    public override void OnDrawGizmos()
    {
      base.OnDrawGizmos();

      if (POIs == null || POIs.Count == 0) { return; }
        
      List<Vector3> path = POIs.Select((poi) => poi.tracker.position).ToList();
      // The drawn path starts at the roach's current position so the first leg is visible.
      path.Insert(0, roach.position);
      Visualizer.basics(eVisType.Gizmo).Path(path, Color.magenta * 0.85f, false);
    }
  }
}
