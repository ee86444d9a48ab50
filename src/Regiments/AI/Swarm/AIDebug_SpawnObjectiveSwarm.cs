/*
 * Debug spawner that runs the zone spawner only if one is assigned, then forms a Combat swarm at a
 * random point of the array. When forceTakeObjMissionOnStart is set, the swarm gets a
 * TakeObjectiveMission for a random objective zone its commander's side does not hold. With the
 * flag off, this script gives the swarm no mission.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Mapping.GPPoints;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.AI.Swarm
{
  /// <summary>
  /// Make tanks based on the attached platoons and set them to take an enemy zone
  /// </summary>
  [RequireComponent(typeof(SinglePointArray))]
  public class AIDebug_SpawnObjectiveSwarm : AIDebugBase
  {
    private SkitterAI skitter;
    public List<PlatoonParameters> platoonParams;
    public DebugZoneSpawner optionalZoneSpawner;
    private SinglePointArray parray;
    public bool forceTakeObjMissionOnStart = true;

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
      if (optionalZoneSpawner != null)
      {
        optionalZoneSpawner.SpawnZone();
      }
      
      var commander = CommandersManager.active.GetCommanderAtSlot(side, commanderSlot);
      skitter = commander.GetComponent<SkitterAI>();
      SwarmAI swarm = FormSwarm(skitter, eSwarmType.Combat, platoonParams, parray.point.rndWorldPos);
      if (forceTakeObjMissionOnStart)
      {
        var mission = new TakeObjectiveMission(
          ZoneManager.active.objZones.Where(z => ZoneFitForTaking(z)).GetRandom());
        swarm.SetMission(mission);
      }
    }

    /// <summary>
    /// A zone is fit for taking only when it does not already belong to the commander's side.
    /// </summary>
    private bool ZoneFitForTaking(ObjectiveZone zone)
    {
      if (zone.core.allegiance.BelongsTo(skitter.side)) { return false; }
      return true;
    }

    private void OnDrawGizmos()
    {
      parray.color = side.SideToColor();
      GizmoText.DrawText("ObjSwarm", parray.point.worldPos._XZ(), parray.color);
    }
  }
}
