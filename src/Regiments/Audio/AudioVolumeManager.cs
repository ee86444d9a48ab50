/*
 * Applies the player's audio settings to one AudioMixer and switches mixer snapshots when the game
 * is paused. At scene setup it writes the current settings into the mixer's exposed volume
 * parameters and subscribes to the pause event, and it unsubscribes when destroyed. The mixer
 * groups are exposed read-only so other audio components can route their AudioSources into them.
 * Losing application focus mutes the master channel unless the settings keep audio playing in the
 * background. AudioLevelToDB turns a settings level into decibels, with level 1 meaning 0 dB.
 */
using UnityEngine;
using UnityEngine.Audio;
using meldefen.Regiments.Settings;

namespace meldefen.Regiments.Audio
{
    public class AudioVolumeManager : GlobalBehaviour
    {
        /// <summary>
        /// Backs the static active property.
        /// </summary>
        private static SingletonAccessor<AudioVolumeManager> ia = new SingletonAccessor<AudioVolumeManager>(false);
        public static AudioVolumeManager active { get { return ia.instance; } }

        /// <summary>
        /// Every volume is written by its exposed parameter name, so the names used below must
        /// match the parameters exposed on this mixer asset.
        /// </summary>
        [Tooltip("Main AudioMixer of the game"), SerializeField]
        private AudioMixer masterMixer;

        /// <summary>
        /// PauseStateChanged cross-fades between this snapshot and masterPaused over 0.1 seconds.
        /// </summary>
        [Tooltip("Snapshot for default state of audio"), SerializeField] 
        private AudioMixerSnapshot masterRegular;
        [Tooltip("Snapshot for 'paused' state of audio"), SerializeField]
        private AudioMixerSnapshot masterPaused;
        
        /// <summary>
        /// The Ch* properties below return these groups; the music, UI and effects managers assign
        /// them to outputAudioMixerGroup, so each must be set in the inspector before those
        /// managers create their sources.
        /// </summary>
        [SerializeField]
        private AudioMixerGroup AmbientChatter;
        public AudioMixerGroup ChChatter => AmbientChatter;

        [SerializeField]
        private AudioMixerGroup Effects;
        public AudioMixerGroup ChEffects => Effects;

        [SerializeField]
        private AudioMixerGroup AmbientCombat;
        public AudioMixerGroup ChAmbietCombat => AmbientCombat;

        [SerializeField]
        private AudioMixerGroup AmbientNature;
        public AudioMixerGroup ChAmbientNature => AmbientNature;

        [SerializeField]
        private AudioMixerGroup Music;
        public AudioMixerGroup ChMusic => Music;

        [SerializeField]
        private AudioMixerGroup MenuMusic;
        public AudioMixerGroup ChMenuMusic => MenuMusic;

        [SerializeField]
        private AudioMixerGroup UI;
        public AudioMixerGroup ChUI => UI;

        [SerializeField]
        private AudioMixerGroup VoiceReports;
        public AudioMixerGroup ChVoiceReports => VoiceReports;
        
        [SerializeField] 
        private AudioMixerGroup Announcer;
        public AudioMixerGroup ChAnnouncer => Announcer;

        #region LOGIC
        /// <summary>
        /// Settings are applied before the pause subscription, so the mixer already holds the
        /// player's levels when the first pause event arrives. SettingsManager.active and
        /// PauseManager.active must already exist at this point.
        /// </summary>
        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();

            UpdateAudioMixer(SettingsManager.active.audioSettings);
            PauseManager.active.PauseStateChanged += PauseStateChanged;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // The pause manager may already be gone during teardown, so the handler is removed
            // only if it still exists.
            if(NullChecks.isNotNull(PauseManager.active))
            {
                PauseManager.active.PauseStateChanged -= PauseStateChanged;
            }
        }

        /// <summary>
        /// Only the master parameter changes here, so the channel volumes keep their values and
        /// come back unchanged when focus returns.
        /// </summary>
        private void OnApplicationFocus(bool focus)
        {
            if(SettingsManager.active.audioSettings == null)
            {
                return;
            }

            var audioSettings = SettingsManager.active.audioSettings;
            if(audioSettings.KeepInBackground || focus)
            {
                masterMixer.SetFloat("masterVolume", AudioLevelToDB(audioSettings.MasterVolume, 0.1f, 1f, 2f));
            }
            else
            {
                // -100 lies below levelMin, so AudioLevelToDB clamps it to the lowest level, about
                // -184 dB, which is effectively silence.
                masterMixer.SetFloat("masterVolume", AudioLevelToDB(-100f, 0.1f, 1f, 2f));
            }
        }

        #region AUDIO MIXER
        /// <summary>
        /// Several parameters share one setting: voice drives both announcer and reports, effects
        /// drives both UI and effects, music drives both game and menu music, and ambient drives
        /// both nature and combat.
        /// </summary>
        public void UpdateAudioMixer(Settings.AudioSettings settings)
        {
            masterMixer.SetFloat("masterVolume", AudioLevelToDB(settings.MasterVolume, 0.1f, 1f, 2f));
            masterMixer.SetFloat("announcerVolume", AudioLevelToDB(settings.VoiceVolume, 0.1f, 1f, 2f));
            masterMixer.SetFloat("uiVolume", AudioLevelToDB(settings.EffectsVolume, 0.1f, 1f, 2f));
            masterMixer.SetFloat("musicVolume", AudioLevelToDB(settings.MusicVolume, 0.1f, 1f, 2f));
            masterMixer.SetFloat("menuMusicVolume", AudioLevelToDB(settings.MusicVolume, 0.1f, 1f, 2f));
            masterMixer.SetFloat("effectsVolume", AudioLevelToDB(settings.EffectsVolume, 0.1f, 1f, 2f));
            masterMixer.SetFloat("natureVolume", AudioLevelToDB(settings.AmbientVolume, 0.1f, 1f, 2f));
            masterMixer.SetFloat("combatVolume", AudioLevelToDB(settings.AmbientVolume, 0.1f, 1f, 2f));
            masterMixer.SetFloat("chatterVolume", AudioLevelToDB(settings.RadioChatterVolume, 0.1f, 1f, 2f));
            masterMixer.SetFloat("reportsVolume", AudioLevelToDB(settings.VoiceVolume, 0.1f, 1f, 2f));
        }

        /// <summary>
        /// The silent flag is not read; only the pause state picks the target snapshot.
        /// </summary>
        private void PauseStateChanged(bool pause, bool silent)
        {
            if(pause)
            {
                masterPaused.TransitionTo(0.1f);            
            }
            else
            {
                masterRegular.TransitionTo(0.1f);
            }
        }

        /// <summary>
        /// Maps a settings level to decibels in two ranges. Above levelBase it rises linearly up to
        /// +20 dB at levelMax: 1.5 gives InverseLerp 0.5, so 10 dB. At or below levelBase the level
        /// is mapped onto 0.0001..1 and then Mathf.Log, the natural log, is applied: 0.55 gives
        /// 0.5, then about 0.50005, then about -13.9 dB. Level 1 gives ln 1 = 0 dB. InverseLerp
        /// clamps, so any level at or below 0.1 gives about -184 dB and any level at or above 2
        /// gives 20 dB.
        /// </summary>
        private float AudioLevelToDB(float level, float levelMin = 0.1f, float levelBase = 1f, float levelMax = 2f)
        {
            if(level > levelBase)
            {
                var relLike = Mathf.InverseLerp(levelBase, levelMax, level);
                return 20.0f * relLike;
            }
            else
            {
                const float minAudibleVolume = 0.0001f;
                const float baseVolume = 1.0f;
                var levelNorm = Mathf.InverseLerp(levelMin, levelBase, level);
                var logLevel = Mathf.Lerp(minAudibleVolume, baseVolume, levelNorm);
                return 20.0f * Mathf.Log(logLevel);
            }
        }
        #endregion
        #endregion
    }
}
