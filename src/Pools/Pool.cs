/*
 * Keeps a growing list of items for one key object and hands them out by a claimed flag instead of
 * creating and destroying objects. ClaimInstance returns the first unclaimed item, growing the
 * list through the subclass's AddNewInstance when none is free. ReleaseInstance clears the flag on
 * the item whose instanceID matches.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments;

namespace meldefen.Pools
{
    /// <summary>
    /// Represents a pool of 'assets' or 'prefabs'.
    /// Uses caching and recycling, which is a practice to avoid/minimize garbage collection.
    /// Implements flexible logic to infinitely ClaimInstance item and expand the cache.
    /// </summary>
    public abstract class Pool<TKey,TItem> where TKey : UnityEngine.Object
                                             where TItem : IPoolItem<TKey>
    {
        public TKey key { get; protected set; }
        public int keyID { get; protected set; } //instanceID
        public int count { get { return this.poolContents.Count; } }

        protected List<TItem> poolContents;
        /// <summary>
        /// Incremented when cache is possibly going to run dry.
        /// </summary>
        private int increment = 0;
        /// <summary>
        /// This is the growth schedule, indexed by increment. The index rises by one per expansion
        /// and stops at the last entry, 150.
        /// </summary>
        private static readonly int[] expanse = new int[] { 4, 10, 15, 20, 40, 60, 80, 100, 150 };

        protected Pool(TKey keyObject)
        {
            this.poolContents = new List<TItem>();
            this.key = keyObject;
            this.keyID = keyObject.GetInstanceID();
        }

        public void Expand(int cacheSize)
        {
            for (int i = 0; i < cacheSize; i++)
            {
                this.AddNewInstance();
            }
        }

        public virtual TItem ClaimInstance()
        {
            //find unused 
            var item = this.FindUnclaimedItem();

            //if all items have been claimed - expand cache 
            if (item == null)
            {
                // The expansion adds the scheduled size or half the current count, whichever is
                // larger. With 30 items all claimed on the first expansion, increment becomes 1
                // and max(10, 15) = 15 items are added, giving 45.
                this.increment = Mathf.Min(this.increment + 1, expanse.Length - 1);
                int was = this.poolContents.Count;
                int target = Mathf.Max(expanse[this.increment], this.poolContents.Count / 2);
                this.Expand(target);
                // This relies on AddNewInstance putting new items into poolContents, as
                // ComponentPool's override does.
                item = this.FindUnclaimedItem();

                if (GLOBALOVERRIDES.AreDebugActionsAllowed)
                {
                    Debug.Log(
                        string.Format("Pool Expand - {0}. From {1} to {2}",
                        this.key.name, was, this.poolContents.Count));
                }
            }

            //claim
            item.isClaimed = true;
            return item;
        }

        public virtual TItem ReleaseInstance(TKey instance)
        {
            TItem item = default(TItem);
            //find this particular instance
            for (int i = 0; i < this.poolContents.Count; i++)
            {
                // Items are matched by the cached instance ID of their instance.
                if (this.poolContents[i].instanceID == instance.GetInstanceID())
                {
                    item = this.poolContents[i];
                }
            }

            if (item == null)
            {
                // Releasing an object that is not in this pool throws instead of being ignored.
                throw new UnityException("Pool Exception: Failed to release " + instance.ToString()
                                         + ". Item not found in pool " + this.ToString());
            }

            item.isClaimed = false;

            return item;
        }

        private TItem FindUnclaimedItem()
        {
            for (int i = 0; i < this.poolContents.Count; i++)
            {
                var item = this.poolContents[i];
                // The first unclaimed item in list order is returned, so earlier items are reused
                // first.
                if (item.isClaimed == false)
                {
                    return this.poolContents[i];
                }
            }
            return default(TItem);
        }

        protected abstract TItem AddNewInstance();

    }
}
