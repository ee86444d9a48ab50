/*
 * Keeps a list of prefab pools, each found by comparing a prefab's instance ID with the pool's
 * keyID, and offers lookup, creation and growth. Lookup is a linear scan that returns the first
 * match. LazilyInitializeNewPool creates a pool only when it is missing and never resizes one.
 * ExpandPool always adds, while EnsureCount grows a pool to at least a target. New pools receive
 * this manager's transform.
 */
using System.Collections.Generic;
using UnityEngine;

using meldefen.Pools;
using meldefen.Regiments;
using meldefen.Regiments.GUI.WorldGUI;
using meldefen.Regiments.Dismounts;
using meldefen.Regiments.Dismounts.Rigging;

namespace meldefen {
    public abstract class PoolsManagerBase : GlobalBehaviour
    {
        protected List<PrefabPool> pools = new List<PrefabPool>();

        public PrefabPool LazilyInitializeNewPool(GameObject prefab, int cacheSize)
        {
            var pool = FindSpecificPool(prefab);
            if (pool == null)
            { pool = InitializePool(prefab, cacheSize); }
            return pool;
        }

        protected PrefabPool InitializePool(GameObject prefab, int count)
        {
            var pool = new PrefabPool(prefab, count, transform);
            pools.Add(pool);
            return pool;
        }

        public bool IsSpecificPoolAvailable(GameObject prefab)
        {
            return FindSpecificPool(prefab) != null;
        }

        public PrefabPool FindSpecificPool(GameObject prefab)
        {
            var targetID = prefab.GetInstanceID();
            return FindSpecificPool(targetID);
        }

        public void ExpandPool(GameObject prefab, int count)
        {
            var pool = FindSpecificPool(prefab);
            // A missing pool is created holding count instances, not expanded.
            if (pool == null)
            { InitializePool(prefab, count); return; }
            pool.Expand(count);
        }
        public void EnsureCount(GameObject prefab, int count)
        {
            var pool = FindSpecificPool(prefab);
            if (pool == null)
            { InitializePool(prefab, count); return; }
            // With pool.count 8, a target of 12 expands by 4, while a target of 6 does nothing;
            // pools never shrink here.
            var delta = count - pool.count;
            if (delta > 0)
            {
                pool.Expand(delta);
            }
        }

        protected PrefabPool FindSpecificPool(int targetID)
        {
            for (int i = 0; i < pools.Count; i++)
            {
                var poolID = pools[i].keyID;
                if (targetID == poolID)
                { return pools[i]; }
            }
            return null;
        }
    }
}
