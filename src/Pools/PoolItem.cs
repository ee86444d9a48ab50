/*
 * Wraps one pooled GameObject and caches its instance ID for release lookups. Items start
 * unclaimed until a pool claims them.
 */
using UnityEngine;

namespace meldefen.Pools
{
    public class PoolItem : IPoolItem<GameObject>
    {
        public GameObject instance { get; protected set; }
        public int instanceID { get; protected set; }
        public bool isClaimed { get; set; }

        public PoolItem(GameObject instance)
        {
            this.instance = instance;
            this.instanceID = instance.GetInstanceID();
            this.isClaimed = false;
        }
    }
}
