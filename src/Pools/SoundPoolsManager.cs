/*
 * Scene-wide registry of sound pools, one per SoundParameters object, found by a linear search on
 * its instance ID. Instantiate creates a pool of 10 the first time a parameter set is used, then
 * claims a source from it. ReleaseInstance returns the source to the matching pool.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments.Audio;

namespace meldefen.Pools
{
    public class SoundPoolsManager : MonoBehaviour
    {
        public static SoundPoolsManager active 
        {
            get { return instanceAccess.instance; }
        }
        protected static SceneSingletonAccessor<SoundPoolsManager> instanceAccess = new SceneSingletonAccessor<SoundPoolsManager>(false);
        private List<SoundPool> pools = new List<SoundPool>();

        public AudioSource Instantiate(SoundParameters soundParams, Vector3 position, Transform parent = null)
        {
            var specificPool = FindSpecificPool(soundParams);
            if (specificPool == null)
                specificPool = InitializePool(soundParams, 10);
            
            return specificPool.ClaimComponent(position, parent);
        }

        public void ReleaseInstance(SoundParameters soundParams, AudioSource instance)
        {
            var specificPool = FindSpecificPool(soundParams);
            if (specificPool != null)
                specificPool.ReleaseComponent(instance);
            else
                Destroy(instance);
        }

        /// <summary>
        /// Prefills a pool ahead of use. If one already exists for these parameters, nothing
        /// happens and cacheSize is ignored.
        /// </summary>
        public void LazilyInitializeNewPool(SoundParameters soundParams, int cacheSize)
        {
            if (IsSpecificPoolAvailable(soundParams) == false)
                InitializePool(soundParams, cacheSize);
        }
        private SoundPool InitializePool(SoundParameters soundParams, int count)
        {
            var newPrefabPool = new SoundPool(soundParams, transform, count);
            pools.Add(newPrefabPool);
            return newPrefabPool;
        }

        private bool IsSpecificPoolAvailable(SoundParameters soundParams)
        {
            return (FindSpecificPool(soundParams) != null);
        }
        private SoundPool FindSpecificPool(SoundParameters soundParams)
        {
            // Identity is the Unity object instance, so two SoundParameters with equal settings
            // still get separate pools.
            int specificKeyID = soundParams.GetInstanceID();
            for (int i = 0; i < pools.Count; i++)
            {
                if (specificKeyID == pools[i].soundParams.GetInstanceID())
                    return pools[i];
            }
            return null;
        }
    }
}
