/*
 * Builds the mode's zones from a chosen point array. Setup requires each of the four point groups
 * to have at least one active point, otherwise it throws with the scene's internal name. It then
 * disables existing zones, creates defender, attacker, flank and evac zones, and hands the evac
 * zones' cores to the reach calculator. Deployment zones are attached to evac and defender spawn
 * zones. A scene-wide accessor exposes the instance as active.
 */
using System.Collections.Generic;
using meldefen.Regiments.Zones;
using meldefen.Regiments.SceneManagement;
using meldefen.Mapping.GPPoints;
using System;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class MobDefGMZoneManager : GameModeZoneManagerBase
    {
        #region Gloabal Access
        private MobDefPA mpa;

        /// <summary>
        /// Scene singleton accessor behind the static active property.
        /// </summary>
        static SceneSingletonAccessor<MobDefGMZoneManager> ia = new SceneSingletonAccessor<MobDefGMZoneManager>();
        public static MobDefGMZoneManager active => ia.instance;
        #endregion

        public List<SpawnZone> defSpawns { get; protected set; }
        public List<SpawnZone> atkSpawns { get; protected set; }
        public List<SpawnZone> atkFlankSpawns { get; protected set; }
        public ZoneList<EvacZone> evacZones { get; protected set; }

        public void Setup(MobDefParameters parameters, MobDefGameModeSetup gmSetup, MobDefPA pointArray)
        {
            mpa = pointArray;

            if (mpa.objectives.points.Where(p => p.isActiveAndEnabled).Count() < 1)
                throw new Exception("Too few Objectives. Scene " + MapLoadingController.active.activeScene.internalName);
            if (mpa.atkFlankSpawns.points.Where(p => p.isActiveAndEnabled).Count() < 1)
                throw new Exception("Too few AtkFlank. Scene " + MapLoadingController.active.activeScene.internalName);
            if (mpa.atkMainSpawns.points.Where(p => p.isActiveAndEnabled).Count() < 1)
                throw new Exception("Too few Atk. Scene " + MapLoadingController.active.activeScene.internalName);
            if (mpa.defSpawns.points.Where(p => p.isActiveAndEnabled).Count() < 1)
                throw new Exception("Too few DefSpawn. Scene " + MapLoadingController.active.activeScene.internalName);

            DisableExistingZones();
            CreateZones(parameters, gmSetup);

            // Has to follow CreateZones, because evacZones is only assigned there.
            ZoneReachCalcManager.active.Init(evacZones.Select(o => o.core).ToList());
        }

        private void CreateZones(MobDefParameters parameters, MobDefGameModeSetup gmSetup)
        {
            defSpawns = MakeCompositeStartZones(gmSetup.defender, mpa.defSpawns.points);
            atkSpawns = MakeCompositeStartZones(gmSetup.attacker, mpa.atkMainSpawns.points);
            atkFlankSpawns = MakeSpawnZones(gmSetup.attacker, mpa.atkFlankSpawns.points);
            // Only the flank spawns are excluded from reach calculation here.
            atkFlankSpawns.ForEach(s => s.ignoreForReachCalc = true);
            evacZones = MakeEvacZones(parameters, mpa.objectives.points);

            // Each main attack point gets a label zone with a random ID drawn from the given
            // character set, coloured for the attacker.
            foreach (var p in mpa.atkMainSpawns.points)
            {
                MapZoneFactory.active.MakeLabelZone(WPUtils.GetRandomID("0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ"), "LS_ZoneLabel_MobDef_AtkDir", gmSetup.attacker.SideToColor(), p.worldPos, 50);
            }

            AddDeploymentZones(evacZones, mpa.objectives.points);
            AddDeploymentZones(defSpawns, mpa.defSpawns.points);
        }

        protected virtual ZoneList<EvacZone> MakeEvacZones(MobDefParameters parameters, List<GPMapPoint> points)
        {
            var zones = new ZoneList<EvacZone>();
            // Inactive points are skipped, but the localization ID is still taken at the point's
            // own index i, so an ID stays tied to its point position rather than to the zone's
            // place in the list.
            for (int i = 0; i < points.Count; i++)
            {
                if (points[i].isActiveAndEnabled)
                {
                    Vector3 pos = points[i].rndWorldPos;
                    var zone = MapZoneFactory.active.MakeEvacZone(objZoneLocIDs_NPA[i], parameters, pos);
                    zones.Add(zone);
                }
            }

            return zones;
        }

        /// <summary>
        /// Pairs zones[i] with points[i]. The point's DeploymentZoneComponent radius is used when
        /// present, else 400, and depth checking is turned off.
        /// </summary>
        void AddDeploymentZones<T>(List<T> zones, List<GPMapPoint> points) where T : GameplayZoneBase
        {
            for (int i = 0; i < zones.Count; i++)
            {
                T zone = zones[i];
                GPMapPoint point = points[i];

                DeploymentZone depZone = zone.gameObject.AddComponent<DeploymentZone>();
                var depZoneComp = point.gameObject.GetComponent<DeploymentZoneComponent>();
                depZone.deploymentRadius = depZoneComp == null ? 400 : depZoneComp.radius;
                depZone.checkDepth = false;
            }
        }
    }
}
