/*
 * Keeps one looping sound built from soundParams, playing while the component is enabled and
 * stopped while it is disabled. Awake runs before OnEnable, so the source already exists when
 * playback starts.
 */
using UnityEngine;

namespace meldefen.Regiments.Audio
{
    public class SoundSource : MonoBehaviour
    {
        public SoundParameters soundParams;
        AudioSource aSource;

        void Awake()
        {
            aSource = soundParams.MakeAudioSource(transform, true);
            aSource.Stop();
        }

        void OnEnable()
        {
            aSource.Play();
        }

        void OnDisable()
        {
            aSource.Stop();
        }
    }
}
