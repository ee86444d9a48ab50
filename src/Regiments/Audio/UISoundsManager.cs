/*
 * Plays UI sounds as one-shots on a single AudioSource routed to the UI mixer group, mapping each
 * event value to a clip assigned in the inspector. The source volume follows hackSilenceTimer: it
 * is silent for 2 seconds, then rises linearly to 0.8 by 7 seconds. The timer restarts when the
 * component is created and on every scene unload, so UI sounds stay quiet just after a load.
 */
using UnityEngine;

namespace meldefen.Regiments.Audio
{
    public class UISoundsManager : GlobalBehaviour
    {
        private static SceneSingletonAccessor<UISoundsManager> ia = new SceneSingletonAccessor<UISoundsManager>(false);
        public static UISoundsManager active { get { return ia.instance; } }

        AudioSource aSource;

        public AudioClip clickSound;
        public AudioClip clickConfirmSound;
        public AudioClip clickErrorSound;
        public AudioClip dropdownValueChangedSound;
        public AudioClip screenSwitchSound;
        [Space(5f)]
        public AudioClip nextStepSound;
        [Space(5f)]
        public AudioClip winStepSound;
        [Space(5f)]
        public AudioClip failStepSound;
        [Space(5f)]
        public AudioClip countdownTimerSound;

        /// <summary>
        /// Seconds since creation or the last scene unload, capped at 10.
        /// </summary>
        float hackSilenceTimer;
    
        public enum eUISoundEvents
        {
            ClickGeneric,
            ClickConfirm,
            ClickError,
            ScreenSwitch,
            LogoBoom,
            DropdownValueChanged,
            TutorialNextStep,
            TutorialWinStep,
            TutorialFailStep
        }

        protected override void Awake()
        {
            base.Awake();

            // AudioVolumeManager.active must already exist to provide the UI group.
            aSource = AudioSourceExtensions.AttachAudioSource(gameObject, "UISoundsSource");
            aSource.outputAudioMixerGroup = AudioVolumeManager.active.ChUI;
            aSource.priority = 64;

            hackSilenceTimer = 0f;
            aSource.volume = 0f;
        }

        protected override void OnSceneUnloaded()
        {
            base.OnSceneUnloaded();

            hackSilenceTimer = 0.0f;
        }

        void Update()
        {
            // Lerp clamps its factor, so anything before 2 seconds gives 0 and anything after 7
            // gives 0.8; at 4.5 seconds the factor is 0.5 and the volume is 0.4. The cap keeps the
            // value from growing further. Scaled deltaTime means the ramp stops while timeScale is
            // 0.
            hackSilenceTimer = Mathf.Min(10f, hackSilenceTimer + Time.deltaTime);
            aSource.volume = Mathf.Lerp(0f, 0.8f, (hackSilenceTimer - 2f) / 5f);
        }

        #region LOGIC
        /// <summary>
        /// LogoBoom plays nothing. countdownTimerSound has no event in this switch and can only be
        /// played through the clip overload.
        /// </summary>
        public void PlaySound(eUISoundEvents eventType, float volumeScale = 1f)
        {
            switch(eventType)
            {
                case eUISoundEvents.ScreenSwitch: 
                    PlaySound(screenSwitchSound, volumeScale);
                    break;
                case eUISoundEvents.ClickConfirm: 
                    PlaySound(clickConfirmSound, volumeScale);
                    break;
                case eUISoundEvents.ClickError: 
                    PlaySound(clickErrorSound, volumeScale);
                    break;
                case eUISoundEvents.ClickGeneric: 
                    PlaySound(clickSound, volumeScale);
                    break;
                case eUISoundEvents.DropdownValueChanged: 
                    PlaySound(dropdownValueChangedSound, volumeScale);
                    break;
                case eUISoundEvents.TutorialNextStep: 
                    PlaySound(nextStepSound, volumeScale);
                    break;
                case eUISoundEvents.TutorialWinStep: 
                    PlaySound(winStepSound, volumeScale);
                    break;
                case eUISoundEvents.TutorialFailStep:
                    PlaySound(failStepSound, volumeScale);
                    break;
                case eUISoundEvents.LogoBoom: 
                    break;
            }
        }

        /// <summary>
        /// PlayOneShot lets clips overlap on the one source. volumeScale multiplies the source
        /// volume, so during the silent window nothing is heard.
        /// </summary>
        public void PlaySound(AudioClip clip, float volumeScale = 1f)
        {
            aSource.PlayOneShot(clip, volumeScale);
        }
        #endregion
    }
}
