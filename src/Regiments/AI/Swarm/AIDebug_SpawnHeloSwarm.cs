/*
 * Debug spawner that forms a helicopter swarm at a random point of the attached array. A coroutine
 * then polls every frame until the commander has a combat swarm, and gives the new swarm a
 * HeloSupportMission for a random one.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using meldefen.Mapping.GPPoints;
using meldefen.Math3d;
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Skitter;
using UnityEngine;

namespace meldefen.Regiments.AI.Swarm
{
  [RequireComponent(typeof(SinglePointArray))]
  public class AIDebug_SpawnHeloSwarm : AIDebugBase
  {
    private SkitterAI skitter;
    public List<PlatoonParameters> platoonParams;
    private SinglePointArray parray;
    private SwarmAI swarm;
    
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
      swarm = FormSwarm(skitter, eSwarmType.Helo, platoonParams, parray.point.rndWorldPos);
      StartCoroutine(DelayedMission());
    }

    private IEnumerator DelayedMission()
    {
      while (true)
      {
        // The query is re-evaluated on each pass, so combat swarms formed after this script ran
        // are found.
        var swarms = skitter.swarmLister.swarms.Where(s => s.swarmType == eSwarmType.Combat);
        if (swarms.Count() > 0)
        {
          var mission = new HeloSupportMission(swarms.GetRandom());
          swarm.SetMission(mission);
          break;
        }
        // Waits one frame before checking again.
        yield return null;
      }
    }
    
    private void OnDrawGizmos()
    {
      parray.color = side.SideToColor();
      GizmoText.DrawText("HeloSwarm", parray.point.worldPos._XZ(), parray.color);
    }
  }
}
