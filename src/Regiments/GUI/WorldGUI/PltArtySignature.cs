/*
 * Reveals an artillery signature icon and two particle effects over a platoon that keeps firing
 * while unspotted. A coroutine polls every 0.30 to 0.35 seconds. It shows the signature only after
 * detectionDelay seconds of unbroken unspotted firing. Any tick without that condition resets the
 * countdown and fades the effect out over 0.75 seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using meldefen.Fadeables;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class PltArtySignature : WorldUIModulePlatoonLinked
    {
        private PlatoonStatuses statuses;

        public IndependentFadeableCanvasGroup ifcg;
        public Image icon;
        public ParticleSystem psys;
        public ParticleSystem psys2;

        /// <summary>
        /// Cached emission modules; toggling enabled on them switches emission of psys and psys2.
        /// </summary>
        private ParticleSystem.EmissionModule emis, emis2;

        private float delayTimer;
        private const float detectionDelay = 5;


        protected override void OnEnable()
        {
            base.OnEnable();

            ifcg.ForceSwitch(false);

            statuses = platoon.status;

            emis = psys.emission;
            emis2 = psys2.emission;

            StartCoroutine(UpdateState());
        }

        private IEnumerator UpdateState()
        {
            // The random offset keeps instances from polling in lockstep, and the same dt serves
            // as the countdown step.
            float dt = 0.3f + Random.Range(0f, 0.05f);
            // Created once and reused for every wait.
            WaitForSeconds wfs = new WaitForSeconds(dt);

            while (true)
            {
                bool notSpottedAndFiring = !platoon.IsSpotted() && statuses.attackingStatus.isActive;

                if (notSpottedAndFiring)
                {
                    // Example: with dt 0.32, the 5 second delay runs out on the 16th consecutive
                    // tick, where 5 minus 16 times 0.32 is clamped to 0.
                    delayTimer = Mathf.Max(0, delayTimer - dt);
                }
                else
                {
                    // Start delay timer from detection done by something in player side
                    delayTimer = detectionDelay;
                }

                if (notSpottedAndFiring && delayTimer <= 0)   // Not spotted -> fire engagement -> detection delay
                {
                    ifcg.FadeIn(1f);
                    emis.enabled = true;
                    emis2.enabled = true;
                }
                else
                {
                    ifcg.FadeOut(0.75f);
                    emis.enabled = false;
                    emis2.enabled = false;
                }

                yield return wfs;
            }
        }
    }
}
