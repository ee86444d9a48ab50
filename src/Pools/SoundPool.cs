/*
 * Pools AudioSource objects for one SoundParameters. The constructor builds a template source
 * under the given parent, hands it to a ComponentPool kept under the PoolsManager's transform, and
 * then deactivates the template. Claims and releases pass through to that pool, with releases
 * going by the source's GameObject.
 */
using UnityEngine;
using meldefen.Regiments.Audio;

namespace meldefen.Pools
{
    public class SoundPool
    {
        public SoundParameters soundParams { get; protected set; }
        private ComponentPool<AudioSource> pool;

        public SoundPool(SoundParameters soundParams, Transform soundsParentTr, int cacheSize = 10)
        {
            this.soundParams = soundParams;
            var sObj = soundParams.MakeAudioSource(soundsParentTr, false).gameObject;
            pool = new ComponentPool<AudioSource>(sObj, cacheSize, PoolsManager.active.transform);
            sObj.SetActive(false);
        }

        public AudioSource ClaimComponent(Vector3 position, Transform transform = null)
        {
            return pool.ClaimComponent(position, Quaternion.identity, transform);
        }

        public void ReleaseComponent(AudioSource aSource)
        {
            pool.ReleaseInstance(aSource.gameObject);
        }
    }
}
