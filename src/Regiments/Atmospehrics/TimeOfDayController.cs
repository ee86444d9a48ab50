/*
 * Animates a looping day cycle by stepping through a list of TimeOfDayParameters phases and
 * blending each phase toward the next. Start resolves the haze item, the sun light and a private
 * skybox copy, then launches two endless coroutines. TimeUpdate advances the clock and picks the
 * current and next phase. SunUpdate reads the shared dayFraction, thisTOD and nextTOD fields to
 * drive sun rotation, colour, ambient light, skybox tint and haze light colour. F2 toggles an
 * IMGUI panel that can freeze the clock and scrub time or phase by hand.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DeepSky.Haze;

namespace meldefen.Regiments.Atmospehrics
{
    /// <summary>
    /// Used only for testing
    /// </summary>
    public class TimeOfDayController : MonoBehaviour
    {
        #region Fields        
        // Singleton reference
        private static SceneSingletonAccessor<TimeOfDayController> ia = new SceneSingletonAccessor<TimeOfDayController>(false);
        /// <summary>
        /// Resolved by the shared scene accessor; other code reaches this controller through this
        /// property.
        /// </summary>
        public static TimeOfDayController active => ia.instance;
        
        
        /// <summary>
        /// Ordered phases; the cycle wraps from the last entry back to the first, and Start needs
        /// at least one entry.
        /// </summary>
        public List<TimeOfDayParameters> tods;
        
        [Tooltip("Proportional to seconds of real time to seconds of in-game time")]
        public float speedModifier = 1;

        /// <summary>
        /// Index of the phase the cycle begins with; OnValidate keeps it within the list in the
        /// editor.
        /// </summary>
        public int startFrom = 1;
        /// <summary>
        /// When true, TimeUpdate stops advancing currentTime and the GUI slider sets it instead.
        /// </summary>
        private bool manualTimeControl = false;

        private Light sun;
        private Transform sunTr;        
        public Material skyBoxSourceMat;
        private Material skyBoxMaterial;

        /// <summary>
        /// Both the coroutine tick interval in seconds and the clock step per tick before
        /// speedModifier, so at speed 1 the clock gains 0.1 per 0.1 s wait.
        /// </summary>
        private const float inc = .1f;
        private float currentTime;        
        private int currentIndex;
        /// <summary>
        /// Base yaw of the sun for the current phase; it grows by 90 at each phase change and is
        /// never wrapped.
        /// </summary>
        private float sunAzimuth;
        /// <summary>
        /// Progress through the current phase in the 0..1 range, written by TimeUpdate and read by
        /// SunUpdate and ClampCloudShadowIntensity.
        /// </summary>
        private float dayFraction;
        private TimeOfDayParameters thisTOD;
        private TimeOfDayParameters nextTOD;
        private DS_HazeContextItem hazeContextItem;

        private IMGUIDrawer gui;
        private bool showInfo;
        #endregion Fields

        private void OnValidate()
        {
            if (tods == null)
            {
                startFrom = 0;
                return;
            }
            startFrom = Mathf.Clamp(startFrom, 0, tods.Count - 1);
        }

        private void OnGUI()
        {
            if (showInfo)
            {
                gui.StartPanel();

                if (gui.DrawButton("Manual Time Control"))
                {
                    manualTimeControl = !manualTimeControl;
                }

                if (manualTimeControl)
                {
                    gui.DrawString("Current time:" + currentTime.ToString("0.0"), false, true); 
                    // The slider writes currentTime directly; TimeUpdate then recomputes
                    // dayFraction from it on its next tick.
                    gui.DrawSlider(ref currentTime, 0, tods[currentIndex].lengthInSeconds);
                    if (gui.DrawButton("  <  "))
                    {
                        // Mathf.Repeat wraps the index, e.g. index 0 with 4 phases gives
                        // Repeat(-1, 4) = 3.
                        currentIndex = (int)Mathf.Repeat(currentIndex - 1, tods.Count);
                    }
                    gui.DrawString("Current TOD:" + tods[currentIndex].name);
                    if (gui.DrawButton("  >  "))
                    {
                        currentIndex = (int)Mathf.Repeat(currentIndex + 1, tods.Count);
                    }
                }

                gui.FinalizePanel();
            }
        }

        /// <summary>
        /// Blends the phase's clamp bounds by day progress, e.g. this (0.2, 0.8), next (0.4, 0.6),
        /// fraction 0.5 gives bounds 0.3..0.7, so 0.9 returns 0.7.
        /// </summary>
        public float ClampCloudShadowIntensity(float originalValue)
        {
            float low = Mathf.Lerp(thisTOD.cloudShadowIntensityClamp.x, nextTOD.cloudShadowIntensityClamp.x, dayFraction);
            float high = Mathf.Lerp(thisTOD.cloudShadowIntensityClamp.y, nextTOD.cloudShadowIntensityClamp.y, dayFraction);
            return Mathf.Clamp(originalValue, low, high);
        }
        #region Unity Event Functions
        // Use this for initialization
        void Start()
        {
            gui = new IMGUIDrawer(300, 30, 300);

            // Needs a DS_HazeZone in the scene and uses the first item of its context.
            hazeContextItem = FindObjectOfType<DS_HazeZone>().Context.GetItemAtIndex(0);

            currentIndex = startFrom;
            thisTOD = tods[currentIndex];
            // With a single phase, next wraps to the same entry, so every blend stays constant.
            nextTOD = tods[(currentIndex + 1) % tods.Count];
            currentTime = 0;
            sunAzimuth = 0;

            sun = StructMarkerManager.GetGO(eStructureMarkers.MainSun).GetComponent<Light>();
            sunTr = sun.transform;            
            // The coroutines call SetColor on this instance, so skyBoxSourceMat stays unchanged;
            // OnDestroy releases the copy.
            skyBoxMaterial = Instantiate(skyBoxSourceMat);
            RenderSettings.skybox = skyBoxMaterial;
            // Selects the Flat branch in SunUpdate, which writes RenderSettings.ambientLight.
            RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;

            StartCoroutine(TimeUpdate());
            StartCoroutine(SunUpdate());
        }
        private void Update()
        {
            if (Input.GetKeyUp(KeyCode.F2))
            {
                showInfo = !showInfo;
            }
        }

        void OnDestroy()
        {
            Destroy(skyBoxMaterial);
        }
        #endregion Unity Event Functions

        private IEnumerator TimeUpdate()
        {
            while (true)
            {
                // Disabling the component does not stop its coroutines, so this check pauses the
                // clock while the coroutine keeps running.
                if (isActiveAndEnabled)
                {
                    if (!manualTimeControl)
                    {
                        currentTime += inc * speedModifier;

                        // transition to next TOD
                        if (currentTime >= thisTOD.lengthInSeconds)
                        {
                            // Wraps to the first phase after the last and restarts the clock at 0.
                            currentIndex = (currentIndex + 1) % tods.Count;
                            currentTime = 0;
                            sunAzimuth += 90f;
                        }
                    }
                }
                // Example: length 60 and time 15 give 0.25. It is computed before thisTOD is
                // refreshed, so it still uses the length of the phase in effect before this tick.
                dayFraction = Mathf.InverseLerp(0, thisTOD.lengthInSeconds, currentTime);

                thisTOD = tods[currentIndex];
                nextTOD = tods[(currentIndex + 1) % tods.Count];
                yield return new WaitForSeconds(inc);
            }
        }

        private IEnumerator SunUpdate()
        {
            while (true)
            {
                if (isActiveAndEnabled)
                {
                    float _sunEl = Mathf.Lerp(thisTOD.SunElevation, nextTOD.SunElevation, dayFraction);
                    // Yaw moves from the base azimuth by 360 / phase count over one phase, e.g. 4
                    // phases, base 90, fraction 0.5 give 135.
                    float _sunAzi = Mathf.Lerp(sunAzimuth, sunAzimuth + 360f / tods.Count, dayFraction);
                    sunTr.rotation = Quaternion.Euler(_sunEl, _sunAzi, 0);
                    sun.color = Color.Lerp(thisTOD.LightColor, nextTOD.LightColor, dayFraction);
                    sun.intensity = Mathf.Lerp(thisTOD.LightIntensity, nextTOD.LightIntensity, dayFraction);

                    float _ambInt = Mathf.Lerp(thisTOD.AmbientIntensity, nextTOD.AmbientIntensity, dayFraction);
                    Color _ambCol = Color.Lerp(thisTOD.AmbientColor, nextTOD.AmbientColor, dayFraction);
                    // Sun intensity is clamped to 0..1 and dims the sky tint, e.g. intensity 0.4
                    // scales the ambient colour to 40 percent, while 2 leaves it unchanged.
                    Color _finalAmb = _ambCol * Mathf.Clamp01(sun.intensity);

                    skyBoxMaterial.SetColor("_SkyTint", _finalAmb);
                    // The ground colour is the sky tint at half strength.
                    skyBoxMaterial.SetColor("_GroundColor", _finalAmb / 2);
                    // + ambient
                    if (RenderSettings.ambientMode == UnityEngine.Rendering.AmbientMode.Flat)
                    {
                        // Flat ambient uses the blended colour times the blended intensity and is
                        // not dimmed by the sun.
                        RenderSettings.ambientLight = _ambCol * _ambInt;
                    }
                    else if (RenderSettings.ambientMode == UnityEngine.Rendering.AmbientMode.Skybox)
                    {
                        RenderSettings.ambientIntensity = _ambInt;
                    }

                    // DS_Haze lighting colors
                    hazeContextItem.m_FogLightColour = sun.color;
                }
                yield return new WaitForSeconds(inc);
            }
        }
    }
}
