/*
 * Turns timed, localized shake events into a per-frame camera offset. AddShakeEvent keeps an event
 * only if it is strong enough at the camera. Update advances each event's clock and removes
 * finished events. A coroutine started in Start adds up the events' faded intensities each frame,
 * clamps the sum to 0..3, and scales a Perlin-noise position offset by it, publishing the result
 * as posOffset and rotOffset. Start must run before AddShakeEvent, because Start creates the event
 * list and looks up the camera transform.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System;

namespace meldefen.Regiments
{
    public class CameraShake : MonoBehaviour
    {
        public static CameraShake active { get { return singleton.instance; } }
        private static SceneSingletonAccessor<CameraShake> singleton = new SceneSingletonAccessor<CameraShake>(false);

        private Transform camTr;
        private List<ShakeEvent> shakeEvents;

        /// <summary>
        /// Random value in 0..1, chosen once in Start. The values seed, seed+1 and seed+2 select
        /// three separate rows of Perlin noise for the x, y and z offsets.
        /// </summary>
        private float seed;
        /// <summary>
        /// Noise rate: the Perlin y coordinate advances by 4 for each second of game time.
        /// </summary>
        private const float freq = 4f;
        private const float maxAngularShake = 1.5f;

        // Getter setters
        public Vector3 posOffset { get; protected set; }
        public Quaternion rotOffset { get; protected set; }

        class ShakeEvent
        {
            public Vector3 worldPos { get; private set; }
            public float intensity { get; private set; }
            public float length { get; private set; }
            public float radius { get; private set; }
            private float time = 0;

            public ShakeEvent(Vector3 worldPos, float intensity, float radius, float length)
            {
                this.worldPos = worldPos;
                this.intensity = intensity;
                this.length = length;
                this.radius = radius;
            }

            public void Update()
            {
                this.time += Time.deltaTime;
            }

            public bool IsComplete()
            {
                return time >= length;
            }

            public float GetAdjustedIntensity(Vector3 camPos)
            {
                // Mathf.SmoothStep clamps its third argument to 0..1, so this factor eases from
                // intensity at time 0 down to 0 once time reaches length.
                float timeFactor = Mathf.SmoothStep(intensity, 0, time / length);

                float distance = Vector3.Distance(camPos, worldPos);
                // Same easing over distance, so the factor is 0 at or beyond radius. The product
                // can reach intensity squared: intensity 2 at half radius and time 0 gives 2 × 1 =
                // 2.
                float distFactor = Mathf.SmoothStep(intensity, 0, distance / radius);
                return timeFactor * distFactor;
            }
        }

        void Start()
        {
            seed = UnityEngine.Random.value;
            shakeEvents = new List<ShakeEvent>();

            camTr = CameraMarkerManager.GetCamera(eCameraMarkers.Main, false).transform;

            StartCoroutine(ShakeItBaby());
        }

        void Update()
        {
            for (int i = 0; i < shakeEvents.Count; i++)
            {
                shakeEvents[i].Update();
            }

            // Runs after the clocks advance, so an event whose time has just reached its length is
            // dropped in this same frame.
            shakeEvents.RemoveAll((se) => { return se.IsComplete(); });
        }

        IEnumerator ShakeItBaby()
        {
            while (true)
            {
                // Shake is produced only when the setting is on and the game is not paused;
                // otherwise the offsets are reset to zero and identity below.
                if (SettingsManager.active.gameSettings.CameraShake && !PauseManager.active.isPaused)
                {
                    float intensity = shakeEvents.Sum((se) => { return se.GetAdjustedIntensity(camTr.position); });
                    // Caps the sum of overlapping events, so many shakes at once cannot scale the
                    // offset past 3.
                    intensity = Mathf.Clamp(intensity, 0, 3.0f);

                    // Each axis maps Perlin output from about 0..1 to -1..1 and halves it, giving
                    // roughly -0.5..0.5 before scaling. With the cap of 3, that is about ±1.5 per
                    // axis.
                    Vector3 posOffset = new Vector3(Mathf.PerlinNoise(seed, Time.time * freq) * 2 - 1,
                                                    Mathf.PerlinNoise(seed + 1, Time.time * freq) * 2 - 1,
                                                    Mathf.PerlinNoise(seed + 2, Time.time * freq) * 2 - 1) / 2;

                    Quaternion rotOffset = Quaternion.identity;

                    this.posOffset = posOffset * intensity;
                    this.rotOffset = Quaternion.Lerp(Quaternion.identity, rotOffset, intensity);
                }
                else
                {
                    posOffset = Vector3.zero;
                    rotOffset = Quaternion.identity;
                }

                // Waits one frame, so the offsets are recomputed every frame for as long as the
                // component lives.
                yield return null;
            }
        }

        public void AddShakeEvent(Vector3 worldPos, float intensity, float radius, float length = 0.25f)
        {
            var se = new ShakeEvent(worldPos, intensity, radius, length);
            // Events too weak at the camera when added are discarded. For example, intensity 1
            // passes only at distance 0 and time 0, where it yields exactly 1.
            if (se.GetAdjustedIntensity(camTr.position) < 1.0f) return;
            shakeEvents.Add(se);
        }
    }
}
