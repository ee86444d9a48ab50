/*
 * Validates a chosen point array and builds the static-defense zones from it: defender and
 * attacker main start zones, attacker flank spawn zones kept out of reach calculation, objective
 * zones owned by the defender, and an attack-direction label at each attacker main spawn. Setup
 * must run before anything reads the zone lists, since it fills them and then hands the objective
 * cores to ZoneReachCalcManager. Objectives and defender spawns also get deployment zones, whose
 * radius shrinks as the nearest defender spawn gets farther away.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Mapping.GPPoints;
using meldefen.Regiments.GUI.WorldGUI;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.Zones;
using MoreLinq;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class StatDefGMZoneManager : GameModeZoneManagerBase
    {
        /// <summary>
        /// Scene-scoped singleton access; active returns whatever instance the accessor holds for
        /// the current scene.
        /// </summary>
        private static SceneSingletonAccessor<StatDefGMZoneManager> ia = new SceneSingletonAccessor<StatDefGMZoneManager>();
        public static StatDefGMZoneManager active => ia.instance;

        public List<SpawnZone> defSpawns { get; protected set; }
        public List<SpawnZone> atkSpawns { get; protected set; }
        public List<SpawnZone> atkFlankSpawns { get; protected set; }
        public ZoneList<ObjectiveZone> objZones { get; protected set; }

        private StatDefPA mpa;

        public void Setup(StatDefParameters parameters, StatDefGameModeSetup gmSetup, StatDefPA pointArray)
        {
            // Kept for CreateZones and AddDeploymentZones, which read their point lists from it.
            // The checks below count only active and enabled points, so a category whose points
            // are all disabled throws and stops setup, naming the scene's internal name in the
            // message.
            mpa = pointArray;
            //Minimum numbers check
            if (mpa.objectives.points.Where(p => p.isActiveAndEnabled).Count() < 1)
                throw new System.Exception("Too few Objectives. Scene " +
                                           MapLoadingController.active.activeScene.internalName);
            if (mpa.atkFlankSpawns.points.Where(p => p.isActiveAndEnabled).Count() < 1)
                throw new System.Exception("Too few AtkFlank. Scene " +
                                           MapLoadingController.active.activeScene.internalName);
            if (mpa.atkMainSpawns.points.Where(p => p.isActiveAndEnabled).Count() < 1)
                throw new System.Exception("Too few Atk. Scene " +
                                           MapLoadingController.active.activeScene.internalName);
            if (mpa.defSpawns.points.Where(p => p.isActiveAndEnabled).Count() < 1)
                throw new System.Exception("Too few DefSpawn. Scene " +
                                           MapLoadingController.active.activeScene.internalName);
            //Zone creation
            DisableExistingZones();
            CreateZones(parameters, gmSetup);
            // Reach calculation gets only the objective cores, and only after every zone has been
            // created.
            ZoneReachCalcManager.active.Init(objZones.Select(o => o.core).ToList());
        }

        private void CreateZones(StatDefParameters parameters, StatDefGameModeSetup gmSetup)
        {
            defSpawns = MakeCompositeStartZones(gmSetup.defender, mpa.defSpawns.points);
            atkSpawns = MakeCompositeStartZones(gmSetup.attacker, mpa.atkMainSpawns.points);
            atkFlankSpawns = MakeSpawnZones(gmSetup.attacker, mpa.atkFlankSpawns.points);
            // Only flank spawns are excluded from reach calculation; main attacker and defender
            // spawns still count.
            atkFlankSpawns.ForEach(s => s.ignoreForReachCalc = true);
            // Only active, enabled objective points become zones; see MakeZones.
            objZones = MakeZones(gmSetup, parameters, mpa.objectives.points);

            foreach (var p in mpa.atkMainSpawns.points)
            {
                // Each label gets a fresh random ID as its name, and the loop covers every main
                // attacker point, enabled or not.
                var name = WPUtils.GetRandomID();
                MapZoneFactory.active.MakeLabelZone(name, "LS_ZoneLabel_MobDef_AtkDir", gmSetup.attacker.SideToColor(),
                    p.worldPos);
            }
            //Add Deployment zones
            AddDeploymentZones(objZones, mpa.objectives.points);
            // Both calls pair zones with points by index and measure against defSpawns, so
            // defSpawns must already be built, as it is at the top of this method.
            AddDeploymentZones(defSpawns, mpa.defSpawns.points);
        }

        protected virtual ZoneList<ObjectiveZone> MakeZones(StatDefGameModeSetup gmSetup,
            StatDefParameters parameters, List<GPMapPoint> points)
        {
            var outZones = new ZoneList<ObjectiveZone>();
            for (var i = 0; i < points.Count; i++)
            {
                // Disabled points are skipped, but i keeps counting, so the localisation ID comes
                // from the point's position in the full list.
                if (!points[i].isActiveAndEnabled) continue;
                var realPos = points[i].rndWorldPos;
                var z = MapZoneFactory.active.MakeObjectiveZone(objZoneLocIDs_NPA[i], realPos);

                MapZoneFactory.active.AddExtrasLabel<VPZoneLabel>(MapZoneFactory.active.vpZoneLabelPrefab, z.core);

                // Every objective starts under defender control.
                z.ForceSetOwnership(gmSetup.defender);

                outZones.Add(z);
            }

            return outZones;
        }

        /// <summary>
        /// Adds a DeploymentZone component to each zone, pairing zones[i] with points[i], and sizes
        /// it by distance to the closest defender spawn.
        /// </summary>
        private void AddDeploymentZones<T>(List<T> zones, List<GPMapPoint> points) where T : GameplayZoneBase
        {
            //Deployment
            for (int i = 0; i < zones.Count; i++)
            {
                var z = zones[i];
                var p = points[i];
                //Deplo
                var depZone = z.gameObject.AddComponent<DeploymentZone>();
                p.GetComponent<DeploymentZoneComponent>();
                // Distance from the deployment zone's centre to the nearest defender spawn zone.
                var defSpawnDist = defSpawns.MinBy(s => s.core.queries.GetDistanceTo(depZone.core.position)).core
                    .queries.GetDistanceTo(depZone.core.position);
                // Lerp clamps t to 0..1, so the radius is 600 at a distance of 900 or less and 400
                // at 1900 or more; for example, 1400 gives t = 0.5 and a radius of 500.
                var radius = Mathf.Lerp(600, 400, (defSpawnDist - 900) / 1000);
                depZone.deploymentRadius = radius;
                depZone.checkDepth = false;
            }
        }
    }
}
