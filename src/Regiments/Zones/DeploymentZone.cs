/*
 * Records an area where units can deploy, kept in ZoneManager's list while the zone is registered.
 */
namespace meldefen.Regiments.Zones
{
    public class DeploymentZone : GameplayZoneBase
    {
        public float deploymentRadius = 450f;
        public bool checkDepth = true;
        
        protected override void RegisterWithManager() {
            ZoneManager.active.deploymentZones.Add(this);
        }

        protected override void UnregisterWithManager() {
            ZoneManager.active.deploymentZones.Remove(this);
        }
        
    }
}
