/*
 * On Start, makes sure PoolsManager has a base prefab pool of cacheSize for each non-null prefab
 * in the list, leaving existing pools at their current size. Null entries are counted and reported
 * in a log line when any exist.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Pools;

namespace meldefen {
    public class PrefabPoolPrewarmList : MonoBehaviour
    {
        public string description;
        public int cacheSize = 10;
        public List<GameObject> records;

        private void Start()
        {
            int nullRecords = 0;
            int instanceRecords = 0;
            foreach (var item in records)
            {
                if (item == null)
                { nullRecords += 1; continue; }
                PoolsManager.active.LazilyInitializeNewPool(item, cacheSize);
                instanceRecords += 1;
            }
            if (nullRecords > 0)
            {
                Debug.Log("PrefabList " + description + "Inst: " + instanceRecords + " Null: " + nullRecords);
            }
        }
    }
}
