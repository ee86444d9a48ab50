using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Assertions;

namespace meldefen.Pools
{
    /// <summary>
    /// Makes working with component-based prefabs (particle systems,decals,etc)
    /// a bit easier.
    /// </summary>
    public class ComponentPoolsManager<T> where T : Component
    {
        /// <summary>
        /// Pools are found by a linear search on the prefab's instance ID. Each distinct prefab
        /// gets its own pool.
        /// </summary>
        private List<ComponentPool<T>> pools = new List<ComponentPool<T>>();

        /// <summary>
        /// Instanciates given prefab at world zero position and returns the exact component
        /// provided by T. Pool will be initialized for the prefab if its unavailable.
        /// </summary>
        /// <param name="prefab">Gameobject prefab to activate. Pool is stored by the prefab instance
        /// itself, so each new prefab will receive freshly initialized pool.</param>
        public T Instantiate(GameObject prefab)
        {
            return this.Instantiate(prefab, Vector3.zero, Quaternion.identity);
        }

        /// <param name="prefab">Gameobject prefab to activate.</param>
        /// <param name="position">World-space position to spawn component at</param>
        /// <param name="rotation">World-space rotation to spawn component at</param>
        /// <param name="parent">Transform to spawn component under. Parent and spawn position
        /// is defined by 'position' so the newly spawned object can have its local position zero.</param>
        public T Instantiate(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            //find prefab's pool first
            ComponentPool<T> pool = this.FindSpecificPool(prefab);

            //Init pool if not found
            if (pool == null)
            {
                // The pool is created on first use with 10 items, which can stall that frame.
                // LazilyInitializeNewPool can do this earlier.
                pool = this.InitializePool(prefab, 10);
            }

            return pool.ClaimComponent(position, rotation, parent);
        }

        /// <summary>
        /// Handles conventional Instanciate restore function if the instance
        /// is not part of pool.
        /// </summary>
        /// <param name="prefab">Prefab gameobject reference.</param>
        /// <param name="instance">Gameobject instance.</param>
        public void ReleaseInstance(GameObject prefab, GameObject instance)
        {
            // An instance with no pool for its prefab is destroyed instead of recycled.
            var pool = this.FindSpecificPool(prefab);
            if (pool != null)
            {
                pool.ReleaseInstance(instance);
            }
            else
            {
                UnityEngine.Object.Destroy(instance);
            }
        }

        /// <summary>
        /// Handles conventional Instanciate restore function if the instance
        /// is not part of pool.
        /// </summary>
        /// <param name="sourceID">Original prefab's instance ID.</param>
        /// <param name="instance">Gameobject instance.</param>
        public void ReleaseInstance(int sourceID, GameObject instance)
        {
            // sourceID must be the prefab's instance ID, not the instance's ID.
            var pool = this.FindSpecificPool(sourceID);
            if (pool != null)
            {
                pool.ReleaseInstance(instance);
            }
            else
            {
                UnityEngine.Object.Destroy(instance);
            }
        }

        /// <summary>
        /// If needed, initializes specific pool for given gameobject. 
        /// Does nothing if pool already exists.
        /// Setting pool initialization to e.g. Awake can help
        /// avoiding any possible hiccups.
        /// </summary>
        /// <param name="prefab">Prefab to generate pool for. If model is already assigned to existing pool,
        /// method does nothing.</param>
        /// <param name="cacheSize">Cache size for a new pool.</param>
        public void LazilyInitializeNewPool(GameObject prefab, int cacheSize)
        {
            if (IsSpecificPoolAvailable(prefab) == false)
            {
                InitializePool(prefab, cacheSize);
            }
        }

        /// <summary>
        /// Destroys the pool folders and empties the list, so later lookups make new pools.
        /// </summary>
        public void Clear()
        {
            this.pools.ForEach(p =>
            {
                UnityEngine.Object.Destroy(p.poolFolder);
            });
            this.pools.Clear();
        }

        private ComponentPool<T> InitializePool(GameObject prefab, int count)
        {
            // PoolsManager.active must exist before the first pool is created.
            var pool = new ComponentPool<T>(prefab, count, PoolsManager.active.transform);
            this.pools.Add(pool);
            return pool;
        }

        private bool IsSpecificPoolAvailable(GameObject prefab)
        {
            return FindSpecificPool(prefab) != null ? true : false;
        }

        /// <summary>
        /// Seeks specific pool initialized for this prefab.
        /// </summary>
        /// <param name="prefab"></param>
        private ComponentPool<T> FindSpecificPool(GameObject prefab)
        {
            int targetID = prefab.GetInstanceID();
            return this.FindSpecificPool(targetID);
        }

        /// <summary>
        /// Seeks specific pool initialized for this prefab (by ID).
        /// </summary>
        /// <param name="targetID">Prefab's instance ID.</param>
        private ComponentPool<T> FindSpecificPool(int targetID)
        {
            for (int i = 0; i < this.pools.Count; i++)
            {
                int id = this.pools[i].keyID;
                if (targetID == id)
                    return this.pools[i];
            }
            return null;
        }
    }
}
