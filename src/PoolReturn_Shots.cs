/*
 * Routes finished shot effects to PoolsManager's shotsPool instead of the general prefab pools.
 */
using UnityEngine;

namespace meldefen {
    public class PoolReturn_Shots : PoolReturn_ParticleSystems
    {
        protected override void Release()
        {
            if (iid != null)
            { PoolsManager.active.shotsPool.ReleaseInstance(iid.sourceID, gameObject); }
            else
            { Destroy(gameObject); }
        }
    }
}
