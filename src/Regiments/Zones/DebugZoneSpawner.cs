/*
 * Places one test zone at this object's ground position during scene setup, or when SpawnZone is
 * called. It uses MapZoneFactory to build a starting, objective or label zone of the chosen size.
 * The spawned flag makes any later call do nothing, so at most one zone is made per spawner.
 */
using UnityEngine;

namespace meldefen.Regiments.Zones
{
    public class DebugZoneSpawner : SceneBehaviour
    {
        public enum eZoneType
        {
            Start, Objective, Label
        }

        public eZoneType zoneType;
        public string zoneName = "DebugZone";
        public eSides sideVisibleTo = eSides.Blue;
        /// <summary>
        /// For Objective zones, a side other than White is applied straight away as owner. Start
        /// zones get it as the owning side.
        /// </summary>
        public eSides allegiance;

        /// <summary>
        /// Serves as the zone size passed to the factory and as the edge length of the gizmo box.
        /// </summary>
        [Space(5)] public float size = 100;
        /// <summary>
        /// If false, no zone appears until SpawnZone is called from elsewhere.
        /// </summary>
        [Space(5)] public bool onStart = true;

        private bool spawned;

        private bool isObjZone => zoneType == eZoneType.Objective;
        
        protected override void OnSceneSetUp() {
            base.OnSceneSetUp();
            if(onStart)
                SpawnZone();
        }

        public void SpawnZone() {
            if (spawned) return;
            spawned = true;
            switch (zoneType) {
                case eZoneType.Start: {
                    MapZoneFactory.active.MakeCompositeStartingZone(allegiance,transform.position._XZ(), size);
                    break;
                }
                case eZoneType.Objective: {
                    ObjectiveZone zone = MapZoneFactory.active.MakeObjectiveZone(zoneName, transform.position._XZ(), size, 10f);
                    // ForceSetOwnership sets ownership silently and puts the flag in the Captured
                    // state with full progress.
                    if (allegiance != eSides.White) zone.ForceSetOwnership(allegiance);
                    zone.core.presentation.sideVisibleTo = sideVisibleTo;
                    break;
                }
                case eZoneType.Label: {
                    // Every label uses the same fixed "DebugLabel" ID, with zoneName as its text.
                    MapZoneFactory.active.MakeLabelZone("DebugLabel", zoneName, Color.white, transform.position._XZ(), size, true);
                    break;
                }
                default:
                    break;
            }
        }

        private void OnDrawGizmos() {
            Visualizer.primitives(eVisType.Gizmo).
                Box(transform.position._XZ(), new Vector3(size, 0, size), Color.green);
            GizmoText.DrawText("DebugZone "+ zoneType.ToString(), transform.position._XZ(), Color.green, 10, 20);
        }
    }
}
