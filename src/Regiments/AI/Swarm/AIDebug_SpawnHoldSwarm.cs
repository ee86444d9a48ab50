/*
 * The zone spawner runs first, then a Combat swarm is formed at a random point of the array and
 * told to hold a random objective zone from ZoneManager. That zone may be any objective zone, not
 * only the spawned one.
 */
using System.Collections.Generic;
using meldefen.Mapping.GPPoints;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.AI.Swarm
{
  /// <summary>
  /// Make a combat swarm based on the attached platoons and set it to hold an objective zone
  /// </summary>
  [RequireComponent(typeof(SinglePointArray))]
  public class AIDebug_SpawnHoldSwarm : AIDebugBase
  {
    private SkitterAI skitter;
    public List<PlatoonParameters> platoonParams;
    public DebugZoneSpawner zoneSpawner;
    private SinglePointArray parray;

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
      // Unlike the objective spawner, this uses zoneSpawner without a null check, so it must be
      // assigned.
      zoneSpawner.SpawnZone();
      
      var commander = CommandersManager.active.GetCommanderAtSlot(side, commanderSlot);
      skitter = commander.GetComponent<SkitterAI>();
      SwarmAI swarm = FormSwarm(skitter, eSwarmType.Combat, platoonParams, parray.point.rndWorldPos);
            
      var mission = new HoldObjectiveMission(ZoneManager.active.objZones.GetRandom());
      swarm.SetMission(mission);
    }
    
    private void OnDrawGizmos()
    {
      parray.color = side.SideToColor();
      GizmoText.DrawText("HoldSwarm", parray.point.worldPos._XZ(), parray.color);
    }
  }
}
