/*
 * Captures a particle system's emission rate multiplier in Awake and restores it on every enable,
 * so a reused object always starts at full emission. FadeOut then lerps the multiplier to 0 over
 * fadeOutTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace meldefen.Regiments.GFX
{
    public class ParticleEmissionFader : MonoBehaviour
    {
        public ParticleSystem pSys;

        /// <summary>
        /// Serialized, but Awake overwrites it with the system's current multiplier.
        /// </summary>
        [SerializeField]    protected float initEmisMult;
        public float fadeOutTime = 5f;

        private void Awake()
        {
            initEmisMult = pSys.emission.rateOverTimeMultiplier;
        }

        private void OnEnable()
        {
            var emissionP = pSys.emission;
            emissionP.rateOverTimeMultiplier = initEmisMult;
        }

        public void FadeOut()
        {
            StartCoroutine(FadeOutCoroutine());
        }

        IEnumerator FadeOutCoroutine()
        {
            // Unity's emission module is a handle onto the particle system, so writes through this
            // local copy still change the system.
            var ep = pSys.emission;
            float time = 0;
            // The fade starts from the current multiplier, not from initEmisMult, so a fade
            // started partway through another begins at the reduced rate.
            float mult = ep.rateOverTimeMultiplier;

            while (time < fadeOutTime)
            {
                ep.rateOverTimeMultiplier = Mathf.Lerp(mult, 0, time / fadeOutTime);

                time += Time.deltaTime;

                yield return null;
            }

            // The loop exits before the lerp factor reaches 1, so the multiplier is set to exactly
            // 0 here.
            ep.rateOverTimeMultiplier = 0f;
        }
    }
}
