/*
 * Runs scene music as a state machine that switches between a low-tempo and a high-tempo playlist
 * depending on how much combat is happening. combatVal goes up by one for each unit removal that
 * carries death data and decays toward 0 at 1/60 per second of scaled time. It is forced to 0 when
 * the scene's audio environment does not allow combat transitions. SceneUpdate moves through
 * eState. The ClipFade coroutine fades the source and then force-finishes clipPlayTimer, and the
 * next RenewClip then starts a clip from the list that matches the new state. When the session
 * ends, the music fades out and finishes on low-tempo clips at quarter volume.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.Units;
using UnityEngine;
using Random = UnityEngine.Random;

namespace meldefen.Regiments.Audio
{
    public class MusicManager : SceneAudioManager
    {
        private static SceneSingletonAccessor<MusicManager> ia = new SceneSingletonAccessor<MusicManager>(false);
        public static MusicManager active { get { return ia.instance; } }

        #region FIELDS
        protected AudioSource aSource;        

        /// <summary>
        /// Copied from the scene's audio environment and shuffled in OnSceneSetUp, then played in
        /// order, wrapping round at the end.
        /// </summary>
        protected List<AudioClip> clips_Lo;
        protected List<AudioClip> clips_Hi;

        /// <summary>
        /// Start at a random offset into the shuffled lists; PlayClip increments an index before
        /// using it.
        /// </summary>
        protected int loID;
        protected int hiID;

        /// <summary>
        /// Raised with each clip that PlayClip starts. The empty default delegate means raising it
        /// needs no subscribers.
        /// </summary>
        public event Action<AudioClip> NewTrackEvent = delegate { };

        /// <summary>
        /// Volume units per unscaled second: fading from full volume at 0.3 takes about 3.3
        /// seconds.
        /// </summary>
        protected const float toHiSpeed = 0.3f;
        protected const float toLoSpeed = 0.1f;

        /// <summary>
        /// Set true when ClipFade starts and false when it reaches its target. The transition
        /// states leave as soon as it reads false.
        /// </summary>
        protected bool inTransition;

        /// <summary>
        /// Crossing the 0.8 threshold in LoTempo starts the switch to high tempo, so one death
        /// (1.0) is enough. Two deaths give 2.0, which takes 72 seconds to decay back to 0.8, and
        /// HiTempo waits for a full decay to 0.
        /// </summary>
        protected float combatVal;
        protected const float combatValDecaySpeed = 1.0f / 60.0f;

        public AudioClip currentClip;

        public eState state;
        public enum eState
        {
            FadeIn,
            ForceFadeOut,
            LoTempo,
            LoToHi,
            HiTempo,
            HiToLo,
            ToEnd,
            EndSession
        }

        protected bool allowToCombatTransition;
        #endregion

        #region ACCESSORS
        /// <summary>
        /// A real-time timer started with each clip's length, so isClipFinished marks when the clip
        /// ends. It also reads as finished if the timer is null.
        /// </summary>
        public RTTimer clipPlayTimer;
        private bool isClipFinished => clipPlayTimer == null || clipPlayTimer.isDone;
        #endregion

        #region LOGIC
        /// <summary>
        /// The lists must be filled and the timer created and stopped before PlayClip, which starts
        /// the timer with the first clip's length. The state is FadeIn, so that first clip comes
        /// from the low-tempo list. With an empty list the random index is 0 and PlayClip returns
        /// early.
        /// </summary>
        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();

            clips_Hi = MapLoadingController.active.activeScene.audioEnv.musicClips_HiTempo.ToList();
            clips_Lo = MapLoadingController.active.activeScene.audioEnv.musicClips_LoTempo.ToList();
            allowToCombatTransition = MapLoadingController.active.activeScene.audioEnv.allowToCombatTransition;
            clips_Hi.Shuffle();
            clips_Lo.Shuffle();
            loID = Random.Range(0, clips_Lo.Count);
            hiID = Random.Range(0, clips_Hi.Count);

            aSource = MakeSource("MusicSource");
            clipPlayTimer = TimerManager.active.GetRTPersistentTimer(1.0f, "musman");
            clipPlayTimer.Stop();

            state = eState.FadeIn;
            PlayClip();

            PlatoonEvents.UnitRemoved += UnitDeathHandler;
            GameController.active.SessionFinished += SessionFinishedHandler;
        }

        /// <summary>
        /// SessionFinished is unsubscribed in its own handler, so only the timer and the unit event
        /// are released here.
        /// </summary>
        protected override void OnSceneUnloading()
        {
            base.OnSceneUnloading();

            TimerManager.active.RemovePersistentTimer(clipPlayTimer);
            PlatoonEvents.UnitRemoved -= UnitDeathHandler;
        }
        
        private void AddCombatEvent()
        {
            combatVal++;
        }

        private void FinishClip()
        {
            clipPlayTimer.ForceFinish();
        }

        protected override void SceneUpdate()
        {
            combatVal = allowToCombatTransition 
                ? Mathf.MoveTowards(combatVal, 0.0f, combatValDecaySpeed * Time.deltaTime) 
                : 0f;
            switch(state)
            {
                // Rises at 1/20 per unscaled second, so reaching full volume from 0 takes 20
                // seconds; only then does the low-tempo loop begin.
                case eState.FadeIn: 
                    {
                        aSource.volume = Mathf.MoveTowards(aSource.volume, 1.0f, Time.unscaledDeltaTime / 20.0f);
                        if(aSource.volume == 1)
                        {
                            state = eState.LoTempo;
                        }
                        break;
                    }
                // Fades to silence over 20 seconds from full volume and stays in this state.
                case eState.ForceFadeOut:
                    {
                        aSource.volume = Mathf.MoveTowards(aSource.volume, 0.0f, Time.unscaledDeltaTime / 20.0f);
                        break;
                    }
                    // StopAllCoroutines cancels any fade still running so that only one ClipFade
                    // drives the volume. That fade ends by force-finishing the timer, which makes
                    // the clip end after it.
                    case eState.LoTempo:
                    {
                        RenewClip();
                        if (combatVal > 0.8f)
                        {
                            StopAllCoroutines();
                            StartCoroutine(ClipFade(0.0f, toHiSpeed));
                            state = eState.LoToHi;
                        }
                        else
                        {
                            aSource.volume = Mathf.MoveTowards(aSource.volume, 1.0f, Time.unscaledDeltaTime);
                        }
                        break;
                    }
                // Leaves when the fade has reached 0 or the clip has ended by itself. Because the
                // state is now HiTempo, the RenewClip on the next frame sees the finished timer
                // and PlayClip takes from the high-tempo list.
                case eState.LoToHi:
                    {
                        if(isClipFinished || !inTransition)
                        {
                            StopAllCoroutines();
                            inTransition = false;
                            state = eState.HiTempo;
                        }
                        break;
                    }
                case eState.HiTempo:
                    {
                        // Exact zero is reachable because MoveTowards lands exactly on its target.
                        // The switch back waits for the current clip to end, and no fade is
                        // started, so inTransition is already false and HiToLo hands over to
                        // LoTempo on the next frame.
                        if(isClipFinished && combatVal == 0.0f)
                        {                        
                            StopAllCoroutines();
                            state = eState.HiToLo;
                        }
                        else
                        {
                            RenewClip();
                            aSource.volume = Mathf.MoveTowards(aSource.volume, 1.0f, Time.unscaledDeltaTime);
                        }
                        break;
                    }
                case eState.HiToLo:
                    {
                        if(isClipFinished || !inTransition)
                        {
                            StopAllCoroutines();
                            inTransition = false;
                            state = eState.LoTempo;
                        }
                        break;
                    }
                // Waits for the fade started by SessionFinishedHandler, or for the clip to end.
                case eState.ToEnd:
                    {
                        if(isClipFinished || !inTransition)
                        {
                            StopAllCoroutines();
                            inTransition = false;
                            state = eState.EndSession;
                        }
                        break;
                    }
                // PlayClip uses the low-tempo list in every state except HiTempo, so the ending
                // loops low-tempo clips at quarter volume.
                case eState.EndSession:
                    {
                        RenewClip();
                        aSource.volume = Mathf.MoveTowards(aSource.volume, 0.25f, Time.unscaledDeltaTime);
                        break;
                    }
            }
        }

        void RenewClip()
        {
            if(isClipFinished)
            {
                PlayClip();
            }
        }

        /// <summary>
        /// Runs once per frame in unscaled time. The exact comparison holds because MoveTowards
        /// returns the target once it is within one step. Force-finishing the timer ends the
        /// current clip as far as RenewClip is concerned.
        /// </summary>
        IEnumerator ClipFade(float target, float speed)
        {
            inTransition = true;

            while(true)
            {
                aSource.volume = Mathf.MoveTowards(aSource.volume, target, speed * Time.unscaledDeltaTime);
                if(aSource.volume == target)
                {
                    inTransition = false;
                    clipPlayTimer.ForceFinish();
                    break;
                }

                yield return null;
            }
        }

        /// <summary>
        /// Unsubscribes itself, so it acts only on the first session end. During LoTempo nothing
        /// changes and the low-tempo music keeps playing at its current level; in other states it
        /// fades out at 1 unit per second, taking 1 second from full volume, and ends in
        /// EndSession.
        /// </summary>
        protected void SessionFinishedHandler(eSessionEndType endType)
        {
            StopAllCoroutines();

            GameController.active.SessionFinished -= SessionFinishedHandler;

            if(state != eState.LoTempo)
            {
                StartCoroutine(ClipFade(0.0f, 1.0f));
                state = eState.ToEnd;
            }
        }

        protected void UnitDeathHandler(UnitCore unit, UnitDeathEventData uded)
        {
            // Removals without death data do not count toward combat intensity.
            if (uded == null) return;

            combatVal++;
        }

        public void FadeOutMusic()
        {
            state = eState.ForceFadeOut;
        }

        /// <summary>
        /// Chooses the high-tempo list only while the state is HiTempo. The index advances before
        /// it is used, so with 3 clips and hiID 2 the next clip is index 0. If the list is empty it
        /// returns without touching the timer or the source, so the previous timer state remains.
        /// </summary>
        public virtual void PlayClip()
        {
            if(state == eState.HiTempo)
            {
                if(clips_Hi.IsNullOrEmpty()) return;

                hiID = (hiID + 1) % clips_Hi.Count;
                currentClip = clips_Hi[hiID];
            }
            else
            {
                if(clips_Lo.IsNullOrEmpty()) return;

                loID = (loID + 1) % clips_Lo.Count;
                currentClip = clips_Lo[loID];
            }

            clipPlayTimer.Start(currentClip.length);
            aSource.clip = currentClip;
            aSource.Play();
            NewTrackEvent?.Invoke(aSource.clip);
        }

        /// <summary>
        /// Routed to the music group and started at volume 0 so FadeIn ramps up from silence.
        /// ignoreListenerPause keeps it audible while the AudioListener is paused.
        /// </summary>
        protected AudioSource MakeSource(string name)
        {
            var aSource = AudioSourceExtensions.AttachAudioSource(gameObject, name);
            aSource.priority = 0;
            aSource.ignoreListenerPause = true;
            aSource.playOnAwake = false;
            aSource.outputAudioMixerGroup = AudioVolumeManager.active.ChMusic;
            aSource.volume = 0;
            aSource.Stop();
            return aSource;
        }

        #endregion
    }
}
