/*
 * Scene singleton that maps terrain colliders to their TerrainReactionController. Each impact goes
 * to CustomRaycast.RaycastFromSky against the terrain mask. A hit snaps the impact to the hit
 * point and passes it to the controller owning that collider; misses and unregistered colliders
 * are dropped.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments
{
    public class TerrainReactionManager : MonoBehaviour
    {
        static SceneSingletonAccessor<TerrainReactionManager> _this =
            new SceneSingletonAccessor<TerrainReactionManager>(false);
        public static TerrainReactionManager active { get { return _this.instance; } }

        public Dictionary<Collider, TerrainReactionController> TRCDictionary;

        void Awake()
        {
            TRCDictionary = new Dictionary<Collider, TerrainReactionController>();
        }

        public void RegisterTRC(TerrainReactionController trc)
        {
            // Controllers without a MeshCollider never receive impacts.
            if (trc.terrainCollider == null)
            {
                return;
            }
            // Dictionary.Add throws if the same collider is registered twice.
            TRCDictionary.Add(trc.terrainCollider, trc);
        }

        public void AddImpactEvent(ImpactReaction impEvent)
        {
            if (CustomRaycast.RaycastFromSky(impEvent.position, out RaycastHit hit, GLOBALS.LAYER_TERRAIN_BIT_MASK, GLOBALS.TERRAIN_TOTAL_HEIGHT))
            {
                Collider collider = hit.collider;
                impEvent.position = hit.point;
                if (TRCDictionary.TryGetValue(collider, out TerrainReactionController trc))
                {
                    trc.AddImpactEvent(impEvent);
                }
            }
        }
    }
}
