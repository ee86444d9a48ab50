/*
 * Debug spawners for artillery swarms. The abstract base forms an Artillery swarm at a random
 * point of the attached array, then a coroutine calls EmitMission every frame until it returns a
 * mission and sets that mission once. The direct-support subclass waits until the commander has a
 * combat swarm and supports a random one. The general-support subclass returns a mission at once,
 * so it is set on the first pass.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using meldefen.Mapping.GPPoints;
using meldefen.Math3d;
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Skitter;
using MoreLinq;
using UnityEngine;

namespace meldefen.Regiments.AI.Swarm
{
  [RequireComponent(typeof(SinglePointArray))]
  public abstract class AIDebug_SpawnArtySwarm : AIDebugBase
  {
    protected SkitterAI skitter;
    public List<PlatoonParameters> platoonParams;
    protected SinglePointArray parray;
    /// <summary>
    /// Kept as a field so the coroutine can assign the mission after the payload method has
    /// returned.
    /// </summary>
    protected SwarmAI swarm;
    
    protected override void Awake()
    {
      base.Awake();
      
      parray = GetComponent<SinglePointArray>();
    }

    private void OnValidate()
    {
      parray = GetComponent<SinglePointArray>();
    }

    protected override void ExecuteScriptPayload()
    {
      var commander = CommandersManager.active.GetCommanderAtSlot(side, commanderSlot);
      skitter = commander.GetComponent<SkitterAI>();
      swarm = FormSwarm(skitter, eSwarmType.Artillery, platoonParams, parray.point.rndWorldPos);
      StartCoroutine(DelayedMission());
    }

    private IEnumerator DelayedMission()
    {
      while (true)
      {
        // A null mission means not ready yet; yield return null retries on the next frame.
        IAIMission mission = EmitMission();
        if (mission != null)
        {
          swarm.SetMission(mission);
          break;
        }
        yield return null;
      }
    }

    /// <summary>
    /// Implementations return null to be asked again on the next frame.
    /// </summary>
    protected abstract IAIMission EmitMission();
  }

  [RequireComponent(typeof(SinglePointArray))]
  public class AIDebug_SpawnDSArtySwarm : AIDebug_SpawnArtySwarm
  {
    protected override IAIMission EmitMission()
    {
      var swarms = skitter.swarmLister.swarms.Where(s => s.swarmType == eSwarmType.Combat);
      // Returning null makes the base coroutine wait until a combat swarm exists.
      if (swarms.Count() == 0) { return null; }
      
      return new ArtySupportMission(swarms.GetRandom());
    }
   
    private void OnDrawGizmos()
    {
      parray.color = side.SideToColor();
      GizmoText.DrawText("ArtyDSSwarm", parray.point.worldPos._XZ(), parray.color);
    }
  }

  [RequireComponent(typeof(SinglePointArray))]
  public class AIDebug_SpawnGSArtySwarm : AIDebug_SpawnArtySwarm
  {
    protected override IAIMission EmitMission()
    {
      // Needs no target swarm, so the mission is always ready.
      return new ArtyGeneralSupportMission();
    }
    
    private void OnDrawGizmos()
    {
      parray.color = side.SideToColor();
      GizmoText.DrawText("ArtyGSSwarm", parray.point.worldPos._XZ(), parray.color);
    }
  }
}
