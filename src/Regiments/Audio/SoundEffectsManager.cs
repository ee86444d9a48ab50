/*
 * Plays one-shot effects on pooled AudioSources. The position overload skips any sound farther
 * from the main camera than its falloffMaxDistance. The transform overload does no distance check
 * and parents the instance to that transform. Each played instance gets a small pitch variation,
 * the effects mixer group and the volume from its asset; ReleaseSound hands it back to the pool.
 */
using meldefen.Pools;
using UnityEngine;

namespace meldefen.Regiments.Audio
{
    public class SoundEffectsManager : MonoBehaviour
    {
        private static SceneSingletonAccessor<SoundEffectsManager> ia = new SceneSingletonAccessor<SoundEffectsManager>(false);
        public static SoundEffectsManager active => ia.instance;

#region LOGIC
        public void PlaySound(SoundParameters soundParams, Transform parentTransform, bool randomizePitch = true)
        {
            PlaySound(soundParams, parentTransform.position, parentTransform, randomizePitch);
        }

        public void PlaySound(SoundParameters soundParams, Vector3 position, bool randomizePitch = true)
        {
            if (Vector3.Distance(CameraMarkerManager.GetCamera(eCameraMarkers.Main, false).transform.position, position) > soundParams.falloffMaxDistance)
                return;
            PlaySound(soundParams, position, null, randomizePitch);
        }

        private void PlaySound(SoundParameters soundParams, Vector3 position, Transform parentTransform, bool randomizePitch = true)
        {
            var aSource = SoundPoolsManager.active.Instantiate(soundParams, position, parentTransform);
            if(randomizePitch)
            {
                // The range is uneven: up to 10% lower or 5% higher than normal.
                aSource.pitch = Random.Range(0.9f, 1.05f );
            }

            // This replaces whatever mixer group the pool instance came with, so every effect goes
            // through the effects channel.
            aSource.outputAudioMixerGroup = AudioVolumeManager.active.ChEffects;
            aSource.volume = soundParams.volume;
            aSource.Play();
        }

        public void ReleaseSound(SoundParameters soundParams, AudioSource instance)
        {
            SoundPoolsManager.active.ReleaseInstance(soundParams, instance);
        }
#endregion
    }
}
