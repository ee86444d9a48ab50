/*
 * Plays an aircraft's looping engine and rumble sounds through AudioFader components, plus
 * one-shot sounds for flares and death. Init must supply the audio rig before Start, which builds
 * both sources on the effects mixer group and subscribes to evac, death and flare events. While
 * the unit is live, Update scales engine volume by how well the aircraft's rotation lines up with
 * the direction from the main camera to the aircraft. Approaching evac fades both loops out, and
 * reaching evac also destroys their objects. Death plays a positional death sound and stops volume
 * updates.
 */
using meldefen.Regiments.Audio;
using meldefen.Regiments.Audio.SoundModules;
using UnityEngine;

namespace meldefen.Regiments.Aircraft
{
    public class AirUnitAudioController : AirUnitBaseClass
    {
        private AudioFader engineFader, rumbleFader;
        private AirUnitAudioRig audioRig;
        private bool isLive;
        private Transform camTr;

        public void Init(AirUnitAudioRig audioRig)
        {
            this.audioRig = audioRig;
        }

        void Start()
        {
            var eng = audioRig.flySound.MakeAudioSource(transform, true);
            eng.outputAudioMixerGroup = AudioVolumeManager.active.ChEffects;
            eng.pitch = 0.9f;

            engineFader = eng.gameObject.AddComponent<AudioFader>();
            engineFader.fadeTime = 0.66f;
            engineFader.Play();

            var rum = audioRig.rumbleSound.MakeAudioSource(transform, true);
            rum.outputAudioMixerGroup = AudioVolumeManager.active.ChEffects;
            rum.pitch = 0.7f;

            rumbleFader = rum.gameObject.AddComponent<AudioFader>();
            rumbleFader.fadeTime = 1;
            rumbleFader.Play();

            events.EvacReached += EvacReachedHandler;
            events.EvacApproaching += EvacApproachingHandler;
            events.Died += DeathHandler;
            visuals.FlaresDeployed += FlaresHandler;

            isLive = true;

            camTr = CameraMarkerManager.GetCamera(eCameraMarkers.Main).transform;
        }

        void Update()
        {
            if (isLive)
            {
                var camPos = camTr.position;
                var lookAt = WPUtils.LookRotation(transform.position - camPos);
                var curRot = transform.rotation;

                // Quaternion.Dot runs from -1 to 1; it is mapped to 0..1 and then to a volume of
                // 0.4..1. Aligned rotations give 1, a dot of 0 gives 0.7, and opposite rotations
                // give 0.4.
                var dot = (Quaternion.Dot(lookAt, curRot) + 1) / 2;
                var volMod = Mathf.Lerp(0.4f, 1, dot);

                engineFader.volumeMod = volMod;
            }
        }

        private void EvacApproachingHandler()
        {
            // Unsubscribes first so the fade-out is triggered only once.
            events.EvacApproaching -= EvacApproachingHandler;
            engineFader.Stop();
            rumbleFader.Stop();
        }

        private void EvacReachedHandler()
        {
            isLive = false;
            events.EvacReached -= EvacReachedHandler;
            visuals.FlaresDeployed -= FlaresHandler;

            rumbleFader.Stop();
            engineFader.Stop();

            Destroy(engineFader.gameObject);
            Destroy(rumbleFader.gameObject);
        }

        private void DeathHandler()
        {
            isLive = false;
            visuals.FlaresDeployed -= FlaresHandler;
            events.Died -= DeathHandler;
            events.EvacReached -= EvacReachedHandler;
            // Unhooks every remaining handler so a later evac cannot reach the faders after death.
            events.EvacApproaching -= EvacApproachingHandler;

            SoundEffectsManager.active.PlaySound(audioRig.airDeathSound, transform.position, true);
        }

        private void FlaresHandler()
        {
            visuals.FlaresDeployed -= FlaresHandler;
            SoundEffectsManager.active.PlaySound(audioRig.flaresBurstSound, transform, true);
        }
    }
}
