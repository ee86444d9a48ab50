/*
 * Plays a set number of fade-in, hold and fade-out flashes on the attached Light each time the
 * component is enabled. The peak intensity is the value the light had in Awake. OnEnable zeroes
 * the light and starts FlashSequence. OnDisable zeroes it again and stops every coroutine, so the
 * next enable replays the whole sequence from the start. Each flash waits for delay before it
 * begins, so the delay applies before every flash, not once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using meldefen.Regiments;

namespace meldefen.Regiments.GFX
{
    [RequireComponent(typeof(Light))]
    public class LightFlashAnimator : MonoBehaviour
    {
        [Range(1, 10)]
        public int flashCount = 1;
        [Range(0, 10)]   public float timeBetweenFlashes = 1f;

        [Range(0.1f, 15)]   public float length = 0.2f;
        /// <summary>
        /// The fade-in and fade-out fractions are of length, and whatever remains is hold time. For
        /// length 0.2: fade-in 0.066 s, fade-out 0.09 s, hold 0.044 s.
        /// </summary>
        [Range(0.05f, 0.45f)]   public float fadeInTimeFrac = 0.33f;
        [Range(0.05f, 0.45f)]    public float fadeOutTimeFrac = 0.45f;

        Light light;

        public float delay;

        /// <summary>
        /// Captured in Awake before OnEnable sets the light to 0; reading it any later would record
        /// 0 as the peak.
        /// </summary>
        float intensity;

        private void Awake()
        {
            light = GetComponent<Light>();

            intensity = light.intensity;
        }

        private void OnEnable()
        {
            light.intensity = 0;
            StartCoroutine(FlashSequence());
        }

        private void OnDisable()
        {
            light.intensity = 0;
            StopAllCoroutines();
        }

        private string GetTotalTime()
        {
            // With delay 0, one flash, length 0.2 and a gap of 1, the formula gives 0.2, returned
            // as "Total Time: 0.2".
            float total = delay + flashCount * length + flashCount * (timeBetweenFlashes - 1f);

            return "Total Time: " + total.ToString("0.0");
        }

        IEnumerator FlashSequence()
        {
            for (int ii = 0; ii < flashCount; ++ii)
            {
                // Yielding the nested coroutine waits for the whole flash to finish before the gap
                // starts.
                yield return StartCoroutine(Flash(length));

                yield return new WaitForSeconds(timeBetweenFlashes);
            }
        }

        IEnumerator Flash(float flashLength)
        {
            yield return new WaitForSeconds(delay);

            float elapsedT = 0f;

            float fadeInTime = flashLength * fadeInTimeFrac;
            float fadeOutTime = flashLength * fadeOutTimeFrac;
            float stableTime = flashLength - fadeInTime - fadeOutTime;

            while (elapsedT < fadeInTime)
            {
                elapsedT += Time.deltaTime;

                // On the last frame the ratio can exceed 1; Lerp clamps it, so the light ends
                // exactly at its peak.
                light.intensity = Mathf.Lerp(0, intensity, (elapsedT / fadeInTime));

                yield return null;
            }

            elapsedT = 0f;
            while (elapsedT < stableTime)
            {
                elapsedT += Time.deltaTime;

                yield return null;
            }

            elapsedT = 0f;
            while (elapsedT < fadeOutTime)
            {
                elapsedT += Time.deltaTime;

                // Clamping here also ensures the light ends at exactly 0.
                light.intensity = Mathf.Lerp(intensity, 0, (elapsedT / fadeOutTime));

                yield return null;
            }
        }
    }
}
