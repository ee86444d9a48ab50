/*
 * Holds the settings for one weather condition and relays its current blend weight to every
 * IBlendable under it. WeatherController reads the fields, sets blendVal every frame, and calls
 * OnActivation when this weather becomes current or next, and OnDeactivation when it leaves. Start
 * instantiates the effect prefabs as children before collecting the blendables, so the new effects
 * are included.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Atmospehrics
{
    public class WeatherData : MonoBehaviour
    {
        #region Unity serializable fields              
        [Range(0, 1)] public float fogDensity = 1;
        public bool overrideFogColor = false;
        public Color fogColor = Color.gray;
        // modifies terrain cloud shadow strength
        public float cloudCoverDensity = .3f;
        // speed of shader cloud movement
        [Range(0, 2)] public float windSpeed = 1;
        /// <summary>
        /// Length of the fade-in; OnActivation copies it into fadeInMoment.
        /// </summary>
        public float fadeInOutSeconds = 30;
        // wait period between weather condition shifts
        public float periodMinSeconds = 60;
        public float periodMaxSeconds = 120;
        // range 0-1
        [Range(0, 1)] public float wetness = 0;
        // range 0 to 1
        [Range(0, 1)] public float thunderChance = 0;

        public List<GameObject> effectsPrefabs;
        #endregion Unity serializable fields

        #region Fields
        /// <summary>
        /// Filled once in Start with IBlendable components on this object and its children,
        /// including the instantiated effects.
        /// </summary>
        List<IBlendable> blendables;        
        [HideInInspector] public float fadeInMoment;
        [HideInInspector] public float fadeOutMoment;
        /// <summary>
        /// Weight of this weather in the current blend, 0..1, set by WeatherController.
        /// </summary>
        [HideInInspector] public float blendVal;
        #endregion Fields

        #region Unity function events
        void Start()
        {
            blendables = new List<IBlendable>();

            foreach (GameObject tempGO in effectsPrefabs)
            {
                Instantiate(tempGO, transform.position, Quaternion.identity, transform);
            }

            blendables.AddRange(GetComponentsInChildren<IBlendable>());
        }

        // Update is called once per frame
        void Update()
        {
            for (int i = 0; i < blendables.Count; ++i)
            {
                // Pushes the same weight to every blendable each frame, e.g. to a
                // WeatherAmbientSound's volume.
                blendables[i].blendValue = blendVal;
            }
        }

        #endregion

        #region Public Methods
        public void OnActivation()
        {
            // Example: fade 30 and a rolled period of 90 give fadeInMoment 30 and fadeOutMoment
            // 120.
            float periodTime = UnityEngine.Random.Range(periodMinSeconds, periodMaxSeconds);
            fadeInMoment = fadeInOutSeconds;
            fadeOutMoment = fadeInMoment + periodTime;            
        }

        public void OnDeactivation()
        {
            // Clears the weight right away; this Update then passes 0 to the effects.
            blendVal = 0;
        }
        #endregion Public Methods
    }

}
