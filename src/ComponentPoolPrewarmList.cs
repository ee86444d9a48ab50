/*
 * On Start, registers each prefab in the inspector list with one of PoolsManager's typed component
 * pools, chosen by poolType. LazilyInitializeNewPool creates a pool of cacheSize only when none
 * exists for that prefab yet. Null entries are skipped and counted, and a summary is logged only
 * when at least one null was found. It reads PoolsManager.active, which PoolsManager sets in its
 * Awake.
 */
using System.Collections.Generic;
using UnityEngine;

using meldefen.Pools;
using meldefen.Regiments;
using meldefen.Regiments.GUI.WorldGUI;
using meldefen.Regiments.Dismounts;
using meldefen.Regiments.Dismounts.Rigging;

namespace meldefen {
    public class ComponentPoolPrewarmList : MonoBehaviour
    {
        public string description;
        public PoolsManager.eComponentPool poolType;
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
                switch (poolType)
                {
                    case PoolsManager.eComponentPool.Projectiles:
                        PoolsManager.active.projectilesPool.LazilyInitializeNewPool(item, cacheSize);
                        break;
                    case PoolsManager.eComponentPool.FloatMsg:
                        PoolsManager.active.floatMessagesPool.LazilyInitializeNewPool(item, cacheSize);
                        break;
                    case PoolsManager.eComponentPool.DeadBoid:
                        PoolsManager.active.deadBoidPool.LazilyInitializeNewPool(item, cacheSize);
                        break;
                    case PoolsManager.eComponentPool.Shots:
                        PoolsManager.active.shotsPool.LazilyInitializeNewPool(item, cacheSize);
                        break;
                    // Every enum value has a case, so default is reached only by a value outside
                    // the declared four.
                    default:
                        break;
                }

                // Counted for every non-null item, whichever branch of the switch ran.
                instanceRecords += 1;
            }
            if (nullRecords > 0)
            {
                Debug.Log("PrefabList " + description + "Inst: " + instanceRecords + " Null: " + nullRecords);
            }
        }
    }
}
