/*
 * Animates a falling illumination flare. Awake must run first so the three halo scales are
 * captured before Update multiplies them. Init stores a random extra starting height and a phase
 * offset, then starts the flicker and noise coroutines. Those coroutines only write target values
 * (hfTarget, lfTarget, noiseTarget), and Update eases the live state toward them every frame.
 * Update also scales the halos, lowers the flare from its start height to endHeight over duration,
 * and returns the object to the pool. The release happens only once duration has passed and the
 * trail particle system is empty.
 */
using System.Collections;
using UnityEngine;
using meldefen.Regiments;

namespace meldefen.Regiments.GFX
{
    public class IllumRoundController : MonoBehaviour
    {
        public GameObject halo1;
        public GameObject halo2;
        public GameObject halo3;
        public ParticleSystem trailPS;

        /// <summary>
        /// Scales the averaged flicker target. With both targets at 1 and the default of 2,
        /// intensity settles at 2, so each halo grows to twice its captured scale.
        /// </summary>
        public float intensityMult = 2f;

        public float initHeight = 250f;
        public float endHeight = 150f;

        public float noiseRadius = 15f;

        /// <summary>
        /// Floor and ceiling for the slow, sine-driven flicker that LFFlicker writes into lfTarget.
        /// </summary>
        public FloatRange lfFlickerRange = new FloatRange(0.5f, 1.5f);
        /// <summary>
        /// Divides elapsed time inside the sine, so a larger value gives a slower flicker; at 4 one
        /// full cycle takes about 2π·4 ≈ 25 seconds.
        /// </summary>
        public float lfFlickerFreqDiv = 4f;
        public FloatRange hfFlickerPeriod = new FloatRange(0.5f, 1.5f);
        public FloatRange hfFlickerRange = new FloatRange(0.7f, 1.3f);
        public float currentIntensity { get; protected set; }

        /// <summary>
        /// Extra start height of up to 10% of initHeight, so 0 to 25 with the default 250.
        /// </summary>
        float heightRandom;
        Vector3 noiseTarget;

        Vector3 initScale1;
        Vector3 initScale2;
        Vector3 initScale3;

        float duration;
        float elapsedTime;
        /// <summary>
        /// Whole number from 0 to 179 (the integer overload excludes the maximum), added to the
        /// sine argument so flares started together flicker out of phase.
        /// </summary>
        float freqOffset;

        float hfTarget;
        float lfTarget;

        private void Awake()
        {
            initScale1 = halo1.transform.localScale;
            initScale2 = halo2.transform.localScale;
            initScale3 = halo3.transform.localScale;
        }

        public void Init(float duration)
        {
            this.heightRandom = Random.Range(0f, initHeight * 0.1f);
            this.elapsedTime = 0f;
            this.duration = duration;
            this.freqOffset = Random.Range(0, 180);

            StartCoroutine(FlickerSequence());
            StartCoroutine(Noise());
        }

        private void Update()
        {
            elapsedTime += Time.deltaTime;

            float intenTarget = 0.5f * (lfTarget + hfTarget);

            // A lerp factor of 4·deltaTime gives exponential smoothing: at 60 fps each frame
            // closes about 7% of the gap, which is what turns the coroutines' step changes into
            // fades.
            currentIntensity = Mathf.Lerp(currentIntensity, intenTarget * intensityMult, 4f * Time.deltaTime);

            halo1.transform.localScale = initScale1 * currentIntensity;
            halo2.transform.localScale = initScale2 * currentIntensity;
            halo3.transform.localScale = initScale3 * currentIntensity;

            // Mathf.Lerp clamps its factor, so after duration the height stays at endHeight. For
            // example, start 250 + 10, end 150, halfway through: 260 → 205.
            float ypos = Mathf.Lerp(initHeight + heightRandom, endHeight, elapsedTime / duration);
            transform.position = transform.position.CopySetY(ypos);
            // Moves at most 4 units per second toward an offset taken from the already-moved
            // position, so the flare keeps drifting in the noise direction until Noise picks a new
            // one.
            transform.position = Vector3.MoveTowards(this.transform.position, this.transform.position + noiseTarget, 4f * Time.deltaTime);

            // Waiting for the trail to empty lets the particles already emitted finish before the
            // pooled object disappears.
            if (elapsedTime > duration && trailPS.particleCount == 0)
            {
                PoolsManager.ReleaseInstance(this.gameObject);
            }
        }

        IEnumerator Noise()
        {
            while (true)
            {
                noiseTarget = Vector3.zero.RandomizeCircular(noiseRadius);

                yield return new WaitForSeconds(Random.Range(0.5f, 1.5f));
            }
        }

        IEnumerator FlickerSequence()
        {
            float elapsedT = 0f;
            // Splits the life into 15% fade-in, 70% flicker and 15% fade-out; with duration 20
            // that is 3 s, 14 s and 3 s.
            float fadeTime = duration * 0.15f;

            yield return null;

            trailPS.Play();
            // Targets jump straight to 1; the visible ramp-up comes from the smoothing in Update,
            // not from this loop.
            this.hfTarget = 1f;
            this.lfTarget = 1f;
            while (elapsedT < fadeTime)
            {
                elapsedT += Time.deltaTime;

                yield return null;
            }

            Coroutine hfflicker = StartCoroutine(this.HFFlicker());
            Coroutine lfflicker = StartCoroutine(this.LFFlicker());
            elapsedT = 0f;
            while (elapsedT < (duration - (2 * fadeTime)))
            {
                elapsedT += Time.deltaTime;

                yield return null;
            }

            // The flicker loops are stopped before the targets are zeroed; otherwise they would
            // keep overwriting the fade-out targets.
            StopCoroutine(hfflicker);
            StopCoroutine(lfflicker);


            trailPS.Stop();
            this.hfTarget = 0f;
            this.lfTarget = 0f;

            elapsedT = 0f;
            while (elapsedT < fadeTime)
            {
                elapsedT += Time.deltaTime;

                yield return null;
            }
        }

        IEnumerator HFFlicker()
        {
            while (true)
            {
                hfTarget = hfFlickerRange.randomValue;

                yield return new WaitForSeconds(hfFlickerPeriod.randomValue);
            }
        }

        IEnumerator LFFlicker()
        {
            while (true)
            {
                // The sine is remapped from −1..1 to 0..1 and used to lerp between floor and
                // ceiling. It reads elapsedTime, which Update advances, and updates every frame.
                lfTarget = Mathf.Lerp(lfFlickerRange.floor, lfFlickerRange.ceil, Mathf.Sin((elapsedTime / lfFlickerFreqDiv) + freqOffset) * 0.5f + 0.5f);

                yield return null;
            }
        }
    }
}
