/*
 * On Start, makes sure SoundPoolsManager has a pool of cacheSize for each non-null SoundParameters
 * entry. Null entries are skipped and counted but never logged.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments.Audio;
using meldefen.Pools;

namespace meldefen {
    public class SoundPoolPrewarmList : MonoBehaviour
    {
        public string description;
        public int cacheSize = 10;
        public List<SoundParameters> records;

        private void Start()
        {
            int nullRecords = 0;
            int instanceRecords = 0;
            foreach (var item in records)
            {
                if (item == null)
                { nullRecords += 1; continue; }
                SoundPoolsManager.active.LazilyInitializeNewPool(item, cacheSize);
                instanceRecords += 1;
            }
        }
    }
}
