/*
 * Pools instances of a prefab and hands out the component of type T found on each one, placing and
 * activating the instance when it is claimed.
 */
using UnityEngine;

namespace meldefen.Pools
{
    /// <summary>
    /// Makes working with component-based prefabs (particle systems,decals,etc)
    /// a bit easier.
    /// </summary>
    public class ComponentPool<T> : PrefabPool where T : Component
    {
        public ComponentPool(GameObject prefab, int cacheSize, Transform folderTr) : base(prefab, cacheSize, folderTr)
        {

        }

        public T ClaimComponent(Vector3 position, Quaternion rotation)
        {
            // The cast relies on AddNewInstance here creating its items as MBPoolItem.
            var item = (MBPoolItem)this.ClaimInstance();
            item.instance.transform.position = position;
            item.instance.transform.rotation = rotation;
            // Position and rotation are set before activation, so scripts enabled by SetActive see
            // the new placement.
            item.instance.SetActive(true);
            return item.component;
        }

        public T ClaimComponent(Vector3 position, Quaternion rotation, Transform parent)
        {
            var item = this.ClaimComponent(position, rotation);
            if (parent != null)
            {
                // SetParent keeps the world position and rotation set above.
                item.transform.SetParent(parent);
            }
            return item;
        }

        protected override PoolItem AddNewInstance()
        {
            var item = new MBPoolItem(this.AddNewObject());
            this.poolContents.Add(item);
            return item;
        }

        protected class MBPoolItem : PoolItem
        {
            public T component { get; protected set; }

            public MBPoolItem(GameObject instance) : base(instance)
            {
                // GetComponent runs once per instance and gives null if the prefab has no T.
                this.component = instance.GetComponent<T>();
            }
        }
    }
}
