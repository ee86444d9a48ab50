/*
 * Plays main-menu music on one AudioSource routed to the menu-music mixer group. While autoplay is
 * on, a random clip starts whenever the source stops, and every frame the volume eases toward a
 * target at 0.25 per unscaled second. Loading a scene turns autoplay off and fades the music out,
 * and unloading a scene turns it back on and fades it in. Start enables autoplay straight away.
 */
using UnityEngine;

namespace meldefen.Regiments.Audio
{
    public class MainMenuMusicManager : GlobalBehaviour
    {
        private static SingletonAccessor<MainMenuMusicManager> ia = new SingletonAccessor<MainMenuMusicManager>(false);
        public static MainMenuMusicManager active { get { return ia.instance; } }

        #region FIELDS
        AudioSource aSource;
        public AudioClip[] clips;

        bool isAutoplayActive;
        float volumeTgt;
        #endregion

        #region LOGIC
        /// <summary>
        /// AudioVolumeManager.active must already exist, because the source is routed to its
        /// menu-music group. The volume starts at 0 so the first clip fades in.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            aSource = AudioSourceExtensions.AttachAudioSource(gameObject, "MusicSource");        
            aSource.priority = 0;
            aSource.ignoreListenerPause = true;
            aSource.playOnAwake = false;
            aSource.volume = 0.0f;
            aSource.outputAudioMixerGroup = AudioVolumeManager.active.ChMenuMusic;
            aSource.Stop();

            volumeTgt = 0.0f;
        }

        void Start()
        {
            LogoFinishedHandler();
        }

        void Update()
        {
            // A full fade from 0 to 1 takes 4 seconds. Unscaled time keeps the fade moving while
            // timeScale is 0.
            aSource.volume = Mathf.MoveTowards(aSource.volume, volumeTgt, 0.25f * Time.unscaledDeltaTime);

            if(isAutoplayActive && !aSource.isPlaying)
            {
                PlayRandomClip();
            }
        }

        void PlayRandomClip()
        {
            // If clips is null or empty, the source is given a null clip.
            aSource.clip = clips.IsNullOrEmpty() ? null : clips.GetRandom();
            aSource.Play();
        }

        void LogoFinishedHandler()
        {
            isAutoplayActive = true;
            volumeTgt = 1.0f;
        }

        protected override void OnSceneLoading()
        {
            base.OnSceneLoading();

            isAutoplayActive = false;
            volumeTgt = 0.0f;
        }

        /// <summary>
        /// Unloading a scene brings the menu music back to full volume and restarts autoplay.
        /// </summary>
        protected override void OnSceneUnloaded()
        {
            base.OnSceneUnloaded();

            isAutoplayActive = true;
            volumeTgt = 1.0f;
        }
        #endregion
    }
}
