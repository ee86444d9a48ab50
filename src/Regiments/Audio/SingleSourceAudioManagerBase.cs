/*
 * Base for scene audio managers that play random clips back to back on one AudioSource. Whenever
 * the source has stopped and the list is not empty, SceneUpdate starts a random clip and passes
 * its length to NewTrackEvent. Derived classes must assign aSource, normally through MakeSource,
 * and clips before the first update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Audio
{
    public abstract class SingleSourceAudioManagerBase : SceneAudioManager
    {
        protected AudioSource aSource;
        protected List<AudioClip> clips;

        public event Action<float> NewTrackEvent = delegate { };

        /// <summary>
        /// Sets no mixer group or volume; the derived class sets those.
        /// </summary>
        protected AudioSource MakeSource(string name)
        {
            var aSource = AudioSourceExtensions.AttachAudioSource(gameObject, name);
            aSource.priority = 0;
            aSource.ignoreListenerPause = true;
            aSource.playOnAwake = false;
            aSource.Stop();
            return aSource;
        }
        
        protected override void SceneUpdate()
        {
            if(!aSource.isPlaying && clips.Count > 0)
            {
                PlayRandomClip();
            }
        }

        protected virtual void PlayRandomClip()
        {
            aSource.clip = clips.GetRandom();
            aSource.Play();

            NewTrackEvent?.Invoke(aSource.clip.length);
        }
    }
}
