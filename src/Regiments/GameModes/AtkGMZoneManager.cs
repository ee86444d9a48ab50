/*
 * Builds the attack mode's map zones from a chosen point array: defender start and flank spawns,
 * attacker start spawns, and objectives owned by the defender. Setup first rejects a point array
 * that has no active point in its objective, defender spawn or attacker spawn set. It then clears
 * existing zones and creates the new ones. Last, it hands the objective cores to the reach
 * calculator, so the objectives must exist before that call.
 */
using meldefen.Mapping.GPPoints;
using meldefen.Regiments.Zones;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class AtkGMZoneManager : GameModeZoneManagerBase
    {
        public List<SpawnZone> defSpawns { get; protected set; }
        public List<SpawnZone> atkSpawns { get; protected set; }
        public List<ObjectiveZone> objectives { get; protected set; }

        private AtkPA mpa;

        public void Setup(AtkParameters parameters, AtkGameModeSetup gmSetup, AtkPA pointArray)
        {
            this.mpa = pointArray;

            // Each check counts only points that are active and enabled, the same filter
            // CreateZones applies to objectives.
            if(mpa.objectives.points.Where(p => p.isActiveAndEnabled).Count() < 1) throw new Exception("Too few points");
            if(mpa.defSpawns.points.Where(p => p.isActiveAndEnabled).Count() < 1) throw new Exception("Too few points");
            if(mpa.atkSpawns.points.Where(p => p.isActiveAndEnabled).Count() < 1) throw new Exception("Too few points");

            DisableExistingZones();

            CreateZones(parameters, gmSetup);

            ZoneReachCalcManager.active.Init(objectives.Select(o => o.core).ToList());
        }


        private void CreateZones(AtkParameters parameters, AtkGameModeSetup gmSetup)
        {
            defSpawns = new List<SpawnZone>();
            defSpawns.AddRange(MakeCompositeStartZones(gmSetup.defender, mpa.defSpawns.points));

            var flankZones = MakeSpawnZones(gmSetup.defender, mpa.defFlankSpawns.points);
            // Flank spawns still count as defender spawns but are kept out of reach calculation.
            flankZones.ForEach(s => s.ignoreForReachCalc = true);
            defSpawns.AddRange(flankZones);

            atkSpawns = MakeCompositeStartZones(gmSetup.attacker, mpa.atkSpawns.points);

            objectives = new List<ObjectiveZone>();
            for (int i = 0; i < mpa.objectives.points.Count; i++)
            {
                if (mpa.objectives.points[i].isActiveAndEnabled)
                {
                    Vector3 pos = mpa.objectives.points[i].rndWorldPos;
                    // The location ID is picked by the point's index in the full array, disabled
                    // points included, so each objective keeps the ID of its slot.
                    var objZone = MapZoneFactory.active.MakeObjectiveZone(objZoneLocIDs_NPA[i], pos, 150f);
                    // Objectives start owned by the defender, so the attacker has to take them.
                    objZone.ForceSetOwnership(gmSetup.defender);
                    objectives.Add(objZone);
                }
            }
        }
    }
}
