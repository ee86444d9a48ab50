/*
 * Scene singleton that holds one list per zone type (retreat, refit, supply hub, spawn, objective
 * and deployment). Other code reaches it through ZoneManager.active. RetreatCommand, for example,
 * searches retreatZones for a destination.
 */
using UnityEngine;
using meldefen.Regiments.Zones;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments {
    public class ZoneManager : MonoBehaviour
    {
        public ZoneList<RetreatZone> retreatZones = new ZoneList<RetreatZone>();
        public ZoneList<RefitZone> refitZones = new ZoneList<RefitZone>();
        public ZoneList<SupplyHubZone> supplyZones = new ZoneList<SupplyHubZone>();
        public ZoneList<SpawnZone> spawnZones = new ZoneList<SpawnZone>();
        public ZoneList<ObjectiveZone> objZones = new ZoneList<ObjectiveZone>();
        public ZoneList<DeploymentZone> deploymentZones = new ZoneList<DeploymentZone>();

        /// <summary>
        /// Resolves the scene instance through a SceneSingletonAccessor created once as a static
        /// field.
        /// </summary>
        public static ZoneManager active { get => ia.instance; }
        static SceneSingletonAccessor<ZoneManager> ia = new SceneSingletonAccessor<ZoneManager>(false);
    }
}
