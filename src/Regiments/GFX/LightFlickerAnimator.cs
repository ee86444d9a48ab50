/*
 * Makes the attached Light flicker around the intensity it had in Awake. Update always eases the
 * light toward intensityTarget, and the coroutines only choose that target. With isInfinite set,
 * random flicker runs until the component is disabled. Otherwise the light holds its base target
 * for 15% of length, flickers for 70%, then aims at 0 for the last 15%. OnDisable stops the
 * coroutines but leaves the light at whatever intensity it has reached.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using meldefen.Regiments;

namespace meldefen.Regiments.GFX
{
    [RequireComponent(typeof(Light))]
    public class LightFlickerAnimator : MonoBehaviour
    {
        /// <summary>
        /// For example, 10 gives 1.5 s at base, 7 s of flicker and 1.5 s easing to 0.
        /// </summary>
        [Range(0f, 300f)]   public float length = 10f;
        public FloatRange intensityModRange = new FloatRange(0.8f, 1.2f);
        public FloatRange intensityChangePeriod = new FloatRange(0.1f, 0.3f);

        Light light;

        public bool isInfinite;

        float intensityTarget;
        float initIntensity;

        private void Awake()
        {
            light = GetComponent<Light>();
            initIntensity = light.intensity;
        }

        private void Update()
        {
            // Factor 2·deltaTime, about 3% of the gap per frame at 60 fps, so target changes
            // appear as smooth swells rather than jumps.
            light.intensity = Mathf.Lerp(light.intensity, intensityTarget, 2f * Time.deltaTime);
        }

        private void OnEnable()
        {
            if (isInfinite)
            {
                StartCoroutine(Flicker());
            }
            else
            {
                StartCoroutine(FlickerSequence());
            }
        }

        private void OnDisable()
        {
            StopAllCoroutines();
        }

        IEnumerator FlickerSequence()
        {
            float elapsedT = 0f;

            float fadeTime = length * 0.15f;
            
            // Aiming back at the base intensity on each run lets a light left dim by an earlier
            // fade-out recover through the smoothing.
            intensityTarget = initIntensity;

            while (elapsedT < fadeTime)
            {
                elapsedT += Time.deltaTime;

                yield return null;
            }

            Coroutine flicker = StartCoroutine(Flicker());
            elapsedT = 0f;
            while (elapsedT < (length - (2*fadeTime)))
            {
                elapsedT += Time.deltaTime;

                yield return null;
            }

            StopCoroutine(flicker);
            
            intensityTarget = 0f;

            elapsedT = 0f;
            while (elapsedT < fadeTime)
            {
                elapsedT += Time.deltaTime;

                yield return null;
            }
        }

        IEnumerator Flicker()
        {
            while (true)
            {
                // For example, base 2 with the default range gives targets between 1.6 and 2.4,
                // each held for 0.1 to 0.3 s.
                intensityTarget = initIntensity * intensityModRange.randomValue;

                yield return new WaitForSeconds(intensityChangePeriod.randomValue);
            }
        }
    }
}
