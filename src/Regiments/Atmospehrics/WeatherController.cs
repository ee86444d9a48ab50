/*
 * Runs a rolling weather sequence by blending the current WeatherData toward a randomly chosen
 * next one. Awake builds a directional WindZone and a parent object for weather instances and
 * picks a fixed random wind direction. Init must run afterwards to instantiate the prefabs and
 * activate the first pair. Each frame, Update advances a clock, computes a 0..1 blend, and pushes
 * interpolated fog, wetness, thunder chance, wind and cloud values into render settings, DS_Haze,
 * global shader properties and other controllers. When the clock passes the next weather's
 * fade-out moment, the next weather becomes current and a new next is drawn. A nested debug panel
 * offers manual control.
 */
using meldefen.Regiments.SceneManagement;
using DeepSky.Haze;
using System.Collections.Generic;
using UnityEngine;

using UnityObject = UnityEngine.Object;

namespace meldefen.Regiments.Atmospehrics
{
    public class WeatherController : MonoBehaviour
    {
        // Singleton reference
        static SceneSingletonAccessor<WeatherController> ia = new SceneSingletonAccessor<WeatherController>(false);
        public static WeatherController active => ia.instance;

        [Tooltip("Proportional to seconds of real time to seconds of in-game time")]
        public float speedModifier = 1;

        public bool useDSHazeFog = false;
        /// <summary>
        /// Debug switch; when false, fog goes to RenderSettings even if useDSHazeFog is set.
        /// </summary>
        private bool updateDSHaze = true;

        public bool manualTimeControl = false;

        public List<GameObject> weatherDataPrefabs;
        /// <summary>
        /// Live instances created by Init, parented under weatherDataFolder, in the same order as
        /// the prefabs.
        /// </summary>
        private List<WeatherData> weatherDatas;
        private WeatherData thisData;
        private WeatherData nextData;

        private WeatherControllerDebugGUI debugGUI;

        private WindZone wind;
        private Vector2 windDir;
        /// <summary>
        /// Seconds since the last weather swap, compared against nextData's fade moments.
        /// </summary>
        private float currentTime;

        private DS_HazeContextItem hazeContextItem;

        /// <summary>
        /// Set only at the end of Init; Update does nothing until then.
        /// </summary>
        private bool startDone = false;
        
        private Transform weatherDataFolder;


        #region Unity function events
        private void Awake()
        {
            debugGUI = new WeatherControllerDebugGUI(this);
            DS_HazeZone _dsHaze = FindObjectOfType<DS_HazeZone>();

            // get DS_HazeContextItem for change in currentMap
            hazeContextItem = _dsHaze.Context.GetItemAtIndex(0);
            
            GameObject wGo = new GameObject("WindZone");
            wGo.transform.SetParent(transform);

            wind = wGo.AddComponent<WindZone>();
            wind.mode = WindZoneMode.Directional;
            wind.windMain = 0;
            wind.windTurbulence = 1;

            weatherDataFolder = new GameObject("WeatherDatas").transform;
            weatherDataFolder.SetParent(transform);

            // One random horizontal direction for the whole lifetime; only its x and y are used,
            // as world x and z.
            windDir = Random.insideUnitCircle.normalized;
            ScreenSpaceCloudShadow.active.cloudTiling = new Vector2(.04f, .04f);
        }

        public void Init(List<GameObject> weatherDataPrefabs)
        {
            this.weatherDataPrefabs = weatherDataPrefabs;

            // Removes instances from any earlier Init, so calling it again replaces the weather
            // set instead of adding to it.
            weatherDataFolder.ClearChildren();            

            weatherDatas = new List<WeatherData>();
            if (weatherDataPrefabs.Count == 0)
                { throw new UnityException("No weather data prefabs present on WeatherController"); }
            foreach (GameObject pfb in weatherDataPrefabs)
            {
                GameObject go = Instantiate(pfb);
                go.transform.SetParent(weatherDataFolder);

                WeatherData wd = go.StrictGetComponent<WeatherData>();
                weatherDatas.Add(wd);
            }

            // The first prefab always starts as the current weather, and its fade timings are
            // rolled here.
            thisData = weatherDatas[0];
            thisData.OnActivation();

            // Drawn from all instances, so the first pair may be the same WeatherData.
            nextData = weatherDatas.GetRandom();
            nextData.OnActivation();
            
            startDone = true;
        }

        void OnEnable()
        {
            // onPreCull fires for every camera; subscribing in OnEnable and unsubscribing in
            // OnDisable keeps the callback tied to the enabled state.
            Camera.onPreCull += OnAnyPreCull;
        }
        void OnDisable()
        {
            Camera.onPreCull -= OnAnyPreCull;
        }
        void OnAnyPreCull(Camera cam)
        {
            // Render for the Main Camera only
            if (cam != CameraMarkerManager.GetCamera(eCameraMarkers.Main))
            {
                return;
            }

            // Cloud shadows are rendered once per main-camera cull, just before that camera
            // renders.
            ScreenSpaceCloudShadow.active.Render();
        }

        // Update is called once per frame
        void Update()
        {
            // Nothing runs until the map has finished setting up and Init has been called.
            if (!MapLoadingController.active.isSetupComplete) return;
            if (!startDone) return;

            UpdateTime();
            UpdateBlend();

            // Swap point: the clock restarts, so on the next frame blend is 0 and the promoted
            // weather carries full weight (blendVal 1) until the new next one fades in.
            if (currentTime >= nextData.fadeOutMoment)
            {
                currentTime = 0;
                thisData.OnDeactivation();
                thisData = nextData;
                nextData = weatherDatas.GetRandom();
                nextData.OnActivation();
                // Pauses the thunderbolt controller at every weather swap.
                ThunderboltController.active.Pause();
            }
            debugGUI.OnUpdate();
        }

        private void OnGUI()
        {
            if (Application.isPlaying && debugGUI != null)
            {
                debugGUI.OnGUI();
            }
        }
        #endregion Unity function events

        private void UpdateTime()
        {
            if (isActiveAndEnabled)
            {
                if (!manualTimeControl)
                {
                    // Uses scaled delta time, so pausing time scale also pauses weather; manual
                    // mode freezes the clock for the debug slider.
                    currentTime += Time.deltaTime * speedModifier;
                }
            }
        }

        private void UpdateBlend()
        {
            float blend;
                // The fade-in runs from 0 to fadeInMoment, which OnActivation sets equal to
                // fadeInOutSeconds; e.g. 30 s and time 15 give blend 0.5, and from 30 s on blend
                // stays 1.
                if (currentTime < nextData.fadeInMoment)
                {
                    blend = Mathf.Clamp01( currentTime / nextData.fadeInOutSeconds);
                }              
                else
                {
                blend = 1;
                }

                // based on sun color, made darker and more 'gray'
            Color defaultFog = Color.Lerp(StaticAtmosphereManager.active.currentAtmo.skyBoxData.sunColor, Color.white * 0.66f, 0.33f);
            
            Color fogColor1 = thisData.overrideFogColor ? thisData.fogColor : defaultFog;
            Color fogColor2 = nextData.overrideFogColor ? nextData.fogColor : defaultFog;
            Color fogColor = Color.Lerp(fogColor1, fogColor2, blend);
            float density = Mathf.Lerp(thisData.fogDensity, nextData.fogDensity, blend);

            if (useDSHazeFog && updateDSHaze)
            {
                // DS_Haze affects on lighting are managed in TimeOfDayController        
                hazeContextItem.m_FogOpacity = Mathf.Lerp(0, 0.8f, density);
                hazeContextItem.m_FogStartDistance = 0.005f;
                hazeContextItem.m_FogDensityHeightFalloff = 0.05f;
                hazeContextItem.m_FogAmbientColour = fogColor;
                hazeContextItem.m_FogExtinctionScale = 0.1f;
            }
            else
            {
                RenderSettings.fogColor = fogColor;
                // Exponential-style scale: density 1 gives a fog density of 0.0001.
                RenderSettings.fogDensity = 0.0001f * density;
            }
            
            // The two weights always sum to 1; each WeatherData copies its value to its own
            // blendables in its Update.
            thisData.blendVal = 1 - blend;
            nextData.blendVal = blend;            

            // Wetness is updated only in the normal input state; otherwise _WETNESS keeps its last
            // value.
            if (InputStateController.active.isNormal)
            {
                // apply to material
                var wetness = Mathf.Lerp(thisData.wetness, nextData.wetness, blend);
                Shader.SetGlobalFloat("_WETNESS", wetness);
            }            
            var thunderChance = Mathf.Lerp(thisData.thunderChance, nextData.thunderChance, blend);
            ThunderboltController.active.thunderChance = thunderChance;

            // One blended wind speed drives the shader wind, WindZone strength and turbulence, and
            // cloud speed.
            var windSpeed = Mathf.Lerp(thisData.windSpeed, nextData.windSpeed, blend);
            Shader.SetGlobalFloat("_WindSpeed", windSpeed);
            wind.windMain = windSpeed;
            wind.windTurbulence = windSpeed;

            wind.windPulseMagnitude = .5f; // default, but not always visible - 0.5, 0.01
            wind.windPulseFrequency = 0.01f;
            // Points the wind zone along the fixed horizontal windDir.
            var windRot = Quaternion.LookRotation(new Vector3(windDir.x, 0, windDir.y));
            wind.transform.rotation = windRot;

            var cloudCoverDens = Mathf.Lerp(thisData.cloudCoverDensity, nextData.cloudCoverDensity, blend);                        
            var cFinalMinMax = StaticAtmosphereManager.active.currentAtmo.cloudShadowIntensityClamp;
            float cFinal = Mathf.Clamp(cloudCoverDens, cFinalMinMax.x, cFinalMinMax.y);
            // Clamped to the atmosphere's bounds, then boosted, e.g. cover 0.3 within 0.2..0.6
            // gives 0.3 times 1.4 = 0.42, capped at 1.
            cFinal = Mathf.Clamp01(cFinal * 1.4f);
            ScreenSpaceCloudShadow.active.shadowIntensity = cFinal;

            // Same interpolation as cloudCoverDens, but neither clamped nor boosted.
            var cloudContrast = Mathf.Lerp(thisData.cloudCoverDensity, nextData.cloudCoverDensity, blend);            
            Shader.SetGlobalFloat("_CloudContrast", cloudContrast);

            Shader.SetGlobalFloat("_CloudSpeed", windSpeed);            
        }

        /// <summary>
        /// Debug panel nested inside the controller so it can edit its private state. F2 shows it
        /// only when debug actions are allowed. Switching manual mode on freezes the weather clock.
        /// </summary>
        public class WeatherControllerDebugGUI
        {            
            public WeatherControllerDebugGUI(WeatherController weather)
            {
                this.weather = weather;
                gui = new IMGUIDrawer(600, 30, 300);
            }

            public void OnGUI()
            {
                if (showInfo)
                {
                    gui.StartPanel();

                    if (gui.DrawButton("Manual Weather Control"))
                    {
                        weather.manualTimeControl = !weather.manualTimeControl;
                    }

                    if (weather.manualTimeControl)
                    {
                        gui.DrawString("Update DS_Haze values: ");
                        weather.updateDSHaze = gui.DrawToggle(weather.updateDSHaze, true, true);

                        float thisCurrentTime = weather.currentTime;
                        gui.DrawString("Current time:" + weather.currentTime.ToString("0.0"), false, true);
                        // The slider edits a local copy of the clock, which is written back
                        // afterwards; its range ends at the current weather's fade-out moment.
                        gui.DrawSlider(ref thisCurrentTime, 0, weather.thisData.fadeOutMoment);
                        weather.currentTime = thisCurrentTime;

                        if (gui.DrawButton("  <<  "))
                        {
                            // SelectWeather deactivates the old entry and activates the new one,
                            // rolling its fade timings.
                            weather.thisData = SelectWeather(weather.thisData, selectDir.backward);
                        }
                        gui.DrawString("Current Weather:" + weather.thisData.name);
                        if (gui.DrawButton("  >>  ", true, true))
                        {
                            weather.thisData = SelectWeather(weather.thisData, selectDir.forward);
                        }

                        if (gui.DrawButton("  <<  "))
                        {
                            weather.nextData = SelectWeather(weather.nextData, selectDir.backward);
                        }
                        gui.DrawString("Next Weather:" + weather.nextData.name);
                        if (gui.DrawButton("  >>  ", true, true))
                        {
                            weather.nextData = SelectWeather(weather.nextData, selectDir.forward);
                        }
                    }

                    gui.FinalizePanel();
                }
            }

            public void OnUpdate()
            {
                if (!GLOBALOVERRIDES.AreDebugActionsAllowed)
                {
                    return;
                }

                if (Input.GetKeyUp(KeyCode.F2))
                {
                    showInfo = !showInfo;
                }
            }

            private WeatherData SelectWeather(WeatherData curData, selectDir dir)
            {
                // IndexOf returns -1 for an entry not in the list, so forward then selects index
                // 0.
                int index = weather.weatherDatas.IndexOf(curData);
                int newIndex = 0;
                switch (dir)
                {
                    case selectDir.forward:
                        newIndex = (int)Mathf.Repeat(index + 1, weather.weatherDatas.Count);
                        break;

                    case selectDir.backward:
                        // Wraps, e.g. index 0 of 3 gives Repeat(-1, 3) = 2.
                        newIndex = (int)Mathf.Repeat(index - 1, weather.weatherDatas.Count);
                        break;
                }
                WeatherData newData = weather.weatherDatas[newIndex];                
                curData.OnDeactivation();
                newData.OnActivation();
                return newData;
            }
            enum selectDir
            {
                forward,
                backward
            }

            private WeatherController weather;            
            private IMGUIDrawer gui;            
            private bool showInfo;
        }
    }
}
