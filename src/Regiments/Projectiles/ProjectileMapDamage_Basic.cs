/*
 * On impact, stamps map damage at the hit point and may place a crater decal, but only for
 * assignments with alignHitsToGround set. Both steps are virtual, so subclasses can change them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Projectiles
{
    public class ProjectileMapDamage_Basic : ProjectileModuleBase
    {
        public MapDamageData mapDamageData = new MapDamageData(new MapDamageValues(1, 1, 0, 1), 5, true, true, true);
        [Range(0, 1)] public float chanceToSpawnDecal = 1;
        public List<GameObject> decalPrefabs = new List<GameObject>();

        public override void OnTargetReached()
        {
            base.OnTargetReached();

            // Shots not aligned to the ground leave no map damage and no decal.
            if (!core.assignment.alignHitsToGround) { return; }

            ApplyMapDamage();
            SpawnDecals();
        }

        protected virtual void ApplyMapDamage()
        { 
            MapDamageManager.active.ApplyMapDamage(position, mapDamageData);
        }

        protected virtual void SpawnDecals()
        {
            if (decalPrefabs.Count == 0) { return; }
            // A random roll above the chance skips the decal; for example, a chance of 0.3 spawns
            // one on about 30% of impacts, and 1 spawns one every time.
            if (UnityEngine.Random.value > chanceToSpawnDecal) { return; }

            GameObject prefab = decalPrefabs.GetRandom();
            // The decal is handed to DeferredDecalCullManager rather than instantiated here.
            DeferredDecalCullManager.active.AddCrater(prefab, position);
        }
    }
}
