/*
 * Each time the object is enabled, waits initialDelay and then plays sequenceCount randomly chosen
 * smoke-launch sounds at the object's current position, sequenceDelay apart, through
 * SoundEffectsManager. With the defaults, six sounds play from 0.3 to 0.8 seconds after enabling.
 * WaitForSeconds uses scaled time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Audio
{
    public class SmokeLauncherAudioPlayer : MonoBehaviour
    {
        public List<SoundParameters> smokeLaunchSounds;
        public float initialDelay = 0.3f;
        public float sequenceDelay = 0.1f;
        public int sequenceCount = 6;

        private void OnEnable()
        {
            StartCoroutine(PlayAudio());
        }

        private IEnumerator PlayAudio()
        {
            yield return new WaitForSeconds(initialDelay);
            for (var ii = 0; ii < sequenceCount; ii++)
            {
                var snd = smokeLaunchSounds.GetRandom();
                SoundEffectsManager.active.PlaySound(snd, transform.position);
                yield return new WaitForSeconds(sequenceDelay);
            }
        }
    }
}
