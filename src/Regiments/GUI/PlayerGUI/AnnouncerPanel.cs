/*
 * Scene-wide announcer feed. Callers use AddMessage on the active instance, which spawns a message
 * prefab under the content transform and plays a sound that depends on the announcement type.
 * Start clears leftover children and creates the panel's own AudioSource on the UI mixer channel.
 * Update keeps that source's volume equal to the master volume setting, and the per-clip volumes
 * apply on top when a clip plays. Each spawned message removes itself when its own timer ends.
 */
using meldefen.Regiments.Audio;
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI
{
    public class AnnouncerPanel : MonoBehaviour
    {
        private static SceneSingletonAccessor<AnnouncerPanel> ia = new SceneSingletonAccessor<AnnouncerPanel>();
        public static AnnouncerPanel active { get => ia.instance; }

        public GameObject messagPrefab;
        public Transform contentTransform;

        [Space(5)]
        public AudioClip importantMsgSound;
        [Range(0, 2f)] public float importantVolume = 1f;
        [Space(5)]
        public AudioClip regularMsgSound;
        [Range(0, 2f)] public float regularVolume = 1f;
        
        AudioSource audioSource;

        private void Start()
        {
            contentTransform.ClearChildren();
            
            audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.outputAudioMixerGroup = AudioVolumeManager.active.ChUI;
            audioSource.priority = 16;

        }

        private void Update()
        {
            audioSource.volume = SettingsManager.active.audioSettings.MasterVolume;
        }

        /// <summary>
        /// The type-only overload uses white passed through _SwitchAlpha(0.8f) as the colour.
        /// </summary>
        public void AddMessage(eAnnouncementType type, params string[] items)
        {
            AddMessage(type, Color.white._SwitchAlpha(0.8f), items);
        }

        /// <summary>
        /// The colour-only overload always uses the regular type, so it plays the regular sound.
        /// </summary>
        public void AddMessage(Color color, params string[] items)
        {
            AddMessage(eAnnouncementType.Regular, color, items);
        }
        
        public void AddMessage(eAnnouncementType type, Color color, params string[] items)
        {
            var announcerMessage = Instantiate(messagPrefab, contentTransform);
            // The prefab must carry an AnnouncerMessage component; otherwise GetComponent yields
            // null and the Init call throws.
            announcerMessage.GetComponent<AnnouncerMessage>().Init(color, items);

            switch (type)
            {
                case eAnnouncementType.Important:
                    audioSource.PlayOneShot(importantMsgSound, importantVolume);
                    break;
                case eAnnouncementType.Regular:
                    audioSource.PlayOneShot(regularMsgSound, regularVolume);
                    break;
                // Any other announcement type spawns the message without a sound.
                default:
                    break;
            }

        }
    }

    
    
}
