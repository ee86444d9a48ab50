// Stand-in for UnityEngine's audio (AudioSource, AudioClip, AudioListener, the filters): keeps
// clips, volumes and play flags; nothing is heard. A non-looping source stops playing once its
// clip's length has passed.
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }
    public enum AudioReverbPreset { Off, Generic, PaddedCell, Room, Bathroom, Livingroom, Stoneroom, Auditorium, Concerthall, Cave, Arena, Hangar, CarpetedHallway, Hallway, StoneCorridor, Alley, Forest, City, Mountains, Quarry, Plain, ParkingLot, SewerPipe, Underwater, Drugged, Dizzy, Psychotic, User }

    public partial class AudioClip : Object
    {
        int samples, frequency = 44100;
        public float length => frequency > 0 ? samples / (float)frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
    }

    public partial class AudioBehaviour : Behaviour { }

    public partial class AudioSource : AudioBehaviour
    {
        bool m_playing, m_paused;
        float m_playStart;

        [field: SerializeField] public AudioClip clip { get; set; }
        [field: SerializeField] public AudioMixerGroup outputAudioMixerGroup { get; set; }
        [field: SerializeField] public float volume { get; set; } = 1f;
        [field: SerializeField] public float pitch { get; set; } = 1f;
        [field: SerializeField] public bool loop { get; set; }
        [field: SerializeField] public bool playOnAwake { get; set; } = true;
        [field: SerializeField] public int priority { get; set; } = 128;
        [field: SerializeField] public float spatialBlend { get; set; }
        [field: SerializeField] public float spread { get; set; }
        [field: SerializeField] public float dopplerLevel { get; set; } = 1f;
        [field: SerializeField] public float minDistance { get; set; } = 1f;
        [field: SerializeField] public float maxDistance { get; set; } = 500f;
        [field: SerializeField] public AudioRolloffMode rolloffMode { get; set; }
        [field: SerializeField] public bool ignoreListenerPause { get; set; }

        /// <summary>
        /// Time spent paused still counts here, so after UnPause the clip ends as if it had never
        /// been paused, while Unity resumes playback from the position where it paused.
        /// </summary>
        float elapsed => (Time.unscaledTime - m_playStart) * Mathf.Abs(pitch);
        public bool isPlaying => m_playing && !m_paused && clip != null && (loop ? clip.length > 0f : elapsed < clip.length);

        public void Play() { m_playing = true; m_paused = false; m_playStart = Time.unscaledTime; }
        public void Stop() { m_playing = false; m_paused = false; }
        // A source set to play on awake starts when it is enabled, and stops when disabled.
        void OnEnable() { if (playOnAwake && clip != null) Play(); }
        void OnDisable() => Stop();
        public void Pause() => m_paused = true;
        public void UnPause() => m_paused = false;
        /// <summary>
        /// Both overloads do nothing in this stub, unlike Unity, which plays the clip once on top
        /// of whatever the source is already playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public partial class AudioListener : AudioBehaviour { }

    public partial class AudioLowPassFilter : Behaviour
    {
        [field: SerializeField] public float cutoffFrequency { get; set; } = 5000f;
        [field: SerializeField] public float lowpassResonanceQ { get; set; } = 1f;
    }

    public partial class AudioDistortionFilter : Behaviour
    {
        [field: SerializeField] public float distortionLevel { get; set; } = 0.5f;
    }

    public partial class AudioReverbFilter : Behaviour
    {
        [field: SerializeField] public AudioReverbPreset reverbPreset { get; set; } = AudioReverbPreset.User;
    }
}
