/*
 * Produces random lightning around the main camera's cached position. Each frame, once a countdown
 * has expired and no sequence is running, a random roll against thunderChance can start a
 * sequence. A sequence picks a weighted flash count. For each flash it places a strike, schedules
 * a thunder clip matched to the distance, and fades a light up and down. It then waits before the
 * next sequence may start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments.Audio;

namespace meldefen
{
    public class ThunderboltController : MonoBehaviour
    {
        public float lerpTime = 0.06f;
        public float flashTimeMin = 0.06f;
        public float flashTimeMax = 0.09f;
        public float lightningIntensity = 2;
        public float maxDistFromCam = 1000;

        public float delayInBurstAvg = 1;
        public float delayBetweenBurstsAvg = 25;

        public List<int> flashCounts = new List<int> { 1, 2};
        public List<float> flashCntWeights = new List<float> { 0.6f, 0.3f};

        Light light;

        AudioSource aSource;
        public List<AudioClip> nearClips;
        public List<AudioClip> midClips;
        public List<AudioClip> farClips;

        bool isSequenceActive = false;

        [HideInInspector]
        public float thunderChance;

        static SceneSingletonAccessor<ThunderboltController> ia = new SceneSingletonAccessor<ThunderboltController>();
        public static ThunderboltController active { get { return ia.instance; } }

        Vector3 camPos { get { return CameraMarkerManager.mainCamPos; } }


        void Start()
        {
            // Requires a structure marker of the LightningLight type that carries a Light; GetGO
            // throws otherwise.
            light = StructMarkerManager.GetGO(eStructureMarkers.LightningLight).GetComponent<Light>();

            aSource = MakeSource("ThunderSound");
            aSource.spatialBlend = 0.75f;
            aSource.minDistance = 50;
            aSource.maxDistance = maxDistFromCam * 2;
            aSource.rolloffMode = AudioRolloffMode.Linear;
            aSource.spread = 0;
            aSource.outputAudioMixerGroup = AudioVolumeManager.active.ChAmbientNature;

            // The first sequence cannot start before 15 seconds of scaled time have passed.
            pauseTime = 15f;
        }

        float pauseTime;

        void Update()
        {
            // Blocks overlapping sequences; the countdown also stays frozen while one is running.
            if (isSequenceActive) { return; }

            pauseTime = Mathf.Max(0, pauseTime - Time.deltaTime);
            // The roll happens once per frame, so the chance applies per frame: at 60 frames a
            // second with thunderChance 0.001, the wait averages about 17 seconds.
            if (Random.value <= thunderChance && pauseTime <= 0)
            {
                StartCoroutine(FlashSequence());
            }
        }

        public void Pause()
        {
            // Adds five seconds to the countdown; repeated calls add up.
            pauseTime += 5;
        }

        IEnumerator FlashSequence()
        {
            isSequenceActive = true;

            int flashCnt = flashCounts.SelectRandomElementWeighted(flashCntWeights);
            for (int ii = 0; ii < flashCnt; ii++)
            {
                Vector3 lightningPos = WPUtils.RandomizePosition(camPos, maxDistFromCam, maxDistFromCam);
                float brightness = Random.Range(0.6f, 1) * lightningIntensity;

                Thunder(lightningPos);

                // The sound is scheduled before the flash and runs on its own coroutine, so its
                // random delay overlaps the flash.
                yield return StartCoroutine(Flash(lightningPos, brightness));

                // These waits use scaled time, while the flash and the sound delays use real time.
                yield return new WaitForSeconds(delayInBurstAvg.Randomize());
            }

            yield return new WaitForSeconds(delayBetweenBurstsAvg.Randomize());
            isSequenceActive = false;
        }

        IEnumerator Flash(Vector3 lightningPos, float brightness)
        {
            light.enabled = true;
            // Points the light from a spot 1000 units above the strike toward the camera.
            light.transform.rotation = WPUtils.LookRotation(camPos - (lightningPos + Vector3.up * 1000));
            float flashLength = Random.Range(flashTimeMin, flashTimeMax);

            float flerpTimeLeft = lerpTime;
            while (flerpTimeLeft > 0)
            {
                flerpTimeLeft -= Time.unscaledDeltaTime;
                // Fade-in example: with lerpTime 0.06, after 0.03 s the fraction is 0.5, so
                // intensity is half the brightness.
                light.intensity = Mathf.Lerp(0, brightness, 1 - Mathf.Clamp01(flerpTimeLeft / lerpTime));
                yield return null;
            }

            yield return new WaitForSecondsRealtime(flashLength);

            flerpTimeLeft = lerpTime;
            while (flerpTimeLeft > 0)
            {
                flerpTimeLeft -= Time.unscaledDeltaTime;
                light.intensity = Mathf.Lerp(brightness, 0, 1 - Mathf.Clamp01(flerpTimeLeft / lerpTime));
                yield return null;
            }

            // Disabling the light after the fade-out keeps it off between flashes.
            light.enabled = false;
        }

        void Thunder(Vector3 lightningPos)
        {
            float dist = Vector3.Distance(camPos, lightningPos);
            float delay = Random.Range(0.05f, 0.5f);
            float pitch = Random.Range(0.8f, 1.2f);

            // The source sits one tenth of the way from the camera to the strike, and the distance
            // ratio picks the clip set: with maxDistFromCam 1000, a strike 500 away gives 0.5 and
            // a mid clip.
            aSource.transform.position = Vector3.Lerp(camPos, lightningPos, 0.10f);
            aSource.pitch = pitch;

            float zoneIdxFloat = dist / maxDistFromCam;

            AudioClip clip = null;
            if (zoneIdxFloat <= 0.33f)
                clip = nearClips.GetRandom();
            else if (zoneIdxFloat <= 0.66f)
                clip = midClips.GetRandom();
            else
                clip = farClips.GetRandom();

            StartCoroutine(PlaySound(clip, delay));
        }

        IEnumerator PlaySound(AudioClip clip, float delay)
        {
            yield return new WaitForSecondsRealtime(delay);
            aSource.PlayOneShot(clip);
        }

        AudioSource MakeSource(string name)
        {
            GameObject sGO = new GameObject(name);
            sGO.transform.position = transform.position;
            sGO.transform.SetParent(transform);
            return sGO.AddComponent<AudioSource>();
        }
    }
}
