/*
 * Debug script that forms an AAA swarm from the listed platoon parameters at a random point of the
 * attached point array. The swarm is placed under the SkitterAI of the commander at the configured
 * side and slot, and is told to follow a randomly chosen combat swarm. The gizmo labels the point
 * in the side's colour.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Mapping.GPPoints;
using meldefen.Regiments.AI.Skitter;
using UnityEngine;

namespace meldefen.Regiments.AI.Swarm
{
  [RequireComponent(typeof(SinglePointArray))]
  public class AIDebug_SpawnAASwarm : AIDebugBase
  {
    private SkitterAI skitter;
    public List<PlatoonParameters> platoonParams;
    private SinglePointArray parray;

    protected override void Awake()
    {
      base.Awake();
      
      parray = GetComponent<SinglePointArray>();
    }

    /// <summary>
    /// Fetching the array in OnValidate lets the editor gizmo use it before Awake runs.
    /// </summary>
    private void OnValidate()
    {
      parray = GetComponent<SinglePointArray>();
    }

    protected override void ExecuteScriptPayload()
    {
      var commander = CommandersManager.active.GetCommanderAtSlot(side, commanderSlot);
      skitter = commander.GetComponent<SkitterAI>();
      SwarmAI swarm = FormSwarm(skitter, eSwarmType.AAA, platoonParams, parray.point.rndWorldPos);
            
      // The combat swarm is picked at once, with no waiting for one to exist as the artillery and
      // helicopter scripts do.
      var mission = new FollowSwarmMission(skitter.swarmLister.swarms.Where(s => s.swarmType == eSwarmType.Combat).GetRandom());
      swarm.SetMission(mission);
    }
    
    private void OnDrawGizmos()
    {
      parray.color = side.SideToColor();
      GizmoText.DrawText("AAASwarm", parray.point.worldPos._XZ(), parray.color);
    }
  }
}
