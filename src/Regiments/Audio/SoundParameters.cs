/*
 * Asset that describes one sound and can build an AudioSource for it on a new child GameObject
 * placed at the parent's position. A one-shot source gets a SoundDisposer that points back to this
 * asset. A looped source gets none, so the caller, as SoundSource does, owns its lifetime.
 * falloffMaxDistance sets the source's audible range and is also the camera distance beyond which
 * SoundEffectsManager skips the sound.
 */
using meldefen.Regiments.Audio.SoundModules;
using UnityEngine;
using UnityEngine.Audio;

namespace meldefen.Regiments.Audio
{
    [CreateAssetMenu(menuName = "Gameplay/Audio/Sound")]
    public class SoundParameters : ScriptableObject 
    {
        public AudioClip clip;

        [Range(0, 1f)] public float volume = 1.0f;

        public bool is3D = true;

        public AudioMixerGroup outputMixerGroup;

        public int priority = 128;

        [Space(5f)]
        public float falloffMinDistance = 100.0f;

        public float falloffMaxDistance = 1000.0f;
        public bool useLogRollOff;

        public AudioSource MakeAudioSource(Transform parent, bool looped = false)
        {
            var go = new GameObject("SoundInst_" + name);
            go.transform.position = parent.position;
            go.transform.SetParent(parent);

            var aSource = go.AddComponent<AudioSource>();
            aSource.clip = clip;
            aSource.volume = volume;
            // 3D sounds are fully spatial with a 360-degree spread; 2D sounds are not spatialized.
            aSource.spatialBlend = is3D ? 1.0f : 0.0f;
            aSource.spread = is3D ? 360 : 0;
            aSource.priority = priority;
            aSource.rolloffMode = useLogRollOff ? AudioRolloffMode.Logarithmic : AudioRolloffMode.Linear;
            aSource.loop = looped;

            aSource.outputAudioMixerGroup = outputMixerGroup;

            // Doppler is turned off, so moving sources and listeners do not shift the pitch.
            aSource.dopplerLevel = 0.0f;
            aSource.minDistance = falloffMinDistance;
            aSource.maxDistance = falloffMaxDistance;

            if(!looped)
            {
                go.AddComponent<SoundDisposer>().parentParams = this;
            }

            return aSource;
        }
    }

}
